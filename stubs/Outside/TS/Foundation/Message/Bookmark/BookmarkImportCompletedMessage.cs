// Stand-in for the maker's TS.Foundation.Message.Bookmark.BookmarkImportCompletedMessage (not published): the counts of a finished bookmark import.

namespace TS.Foundation.Message.Bookmark
{
    public class BookmarkImportCompletedMessage
    {
        public int ImportSuccess { get; set; }
        public int ImportFail { get; set; }
    }
}
