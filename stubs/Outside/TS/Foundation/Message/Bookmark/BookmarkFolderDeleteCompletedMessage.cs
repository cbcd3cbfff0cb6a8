// Stand-in for the maker's TS.Foundation.Message.Bookmark.BookmarkFolderDeleteCompletedMessage (not published): the counts of a finished bookmark folder delete.

namespace TS.Foundation.Message.Bookmark
{
    public class BookmarkFolderDeleteCompletedMessage
    {
        public int DeleteSuccess { get; set; }
        public int DeleteFail { get; set; }
    }
}
