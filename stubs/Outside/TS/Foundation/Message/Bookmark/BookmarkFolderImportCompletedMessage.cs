// Stand-in for the maker's TS.Foundation.Message.Bookmark.BookmarkFolderImportCompletedMessage (not published): the counts of a finished bookmark folder import.

namespace TS.Foundation.Message.Bookmark
{
    public class BookmarkFolderImportCompletedMessage
    {
        public int ImportSuccess { get; set; }
        public int ImportFail { get; set; }
    }
}
