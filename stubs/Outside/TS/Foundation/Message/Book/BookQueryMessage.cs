// Stand-in for the maker's TS.Foundation.Message.Book.BookQueryMessage (not published): one book found on a device.
using TS.Foundation.Data.Book;

namespace TS.Foundation.Message.Book
{
    public class BookQueryMessage
    {
        public BookInfoWrapper BookInfo { get; set; }
    }
}
