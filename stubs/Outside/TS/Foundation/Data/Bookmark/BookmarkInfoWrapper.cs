// Stand-in for the maker's TS.Foundation.Data.Bookmark.BookmarkInfoWrapper (not published): a browser bookmark on a device; Location is its folder.

namespace TS.Foundation.Data.Bookmark
{
    public class BookmarkInfoWrapper
    {
        public string Name { get; set; }
        public string Url { get; set; }
        public string Location { get; set; }
    }
}
