// Stand-in for the maker's TS.Foundation.Data.Book.BookInfoWrapper (not published): a book in a backup.
using System;

namespace TS.Foundation.Data.Book
{
    public class BookInfoWrapper
    {
        public string Name { get; set; }

        public string File { get; set; }

        public long Size { get; set; }

        public long Timestamp { get; set; }

        public BookType Type { get; set; }
    }
}
