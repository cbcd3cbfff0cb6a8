// Stand-in for the maker's TS.Foundation.Data.Book.BookInfoWrapper (not published): a book on a device.

namespace TS.Foundation.Data.Book
{
    public class BookInfoWrapper
    {
        public string Name { get; set; }
        public long Size { get; set; }
    }
}
