// Stand-in for the maker's TS.Foundation.Data.Bookmark.BookmarkInfoWrapper (not published): a Safari bookmark in a backup.
namespace TS.Foundation.Data.Bookmark
{
    public class BookmarkInfoWrapper
    {
        public string Name { get; set; }

        public string Url { get; set; }

        public string Location { get; set; }
    }
}
