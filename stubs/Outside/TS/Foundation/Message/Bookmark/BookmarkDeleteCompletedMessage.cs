// Stand-in for the maker's TS.Foundation.Message.Bookmark.BookmarkDeleteCompletedMessage (not published): the counts of a finished bookmark delete.

namespace TS.Foundation.Message.Bookmark
{
    public class BookmarkDeleteCompletedMessage
    {
        public int DeleteSuccess { get; set; }
        public int DeleteFail { get; set; }
    }
}
