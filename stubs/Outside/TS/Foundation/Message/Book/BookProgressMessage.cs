// Stand-in for the maker's TS.Foundation.Message.Book.BookProgressMessage (not published): progress of a book import or export.

namespace TS.Foundation.Message.Book
{
    public class BookProgressMessage
    {
        public int Current { get; set; }
        public int Total { get; set; }
    }
}
