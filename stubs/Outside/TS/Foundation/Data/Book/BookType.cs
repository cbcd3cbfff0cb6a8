// Stand-in for the maker's TS.Foundation.Data.Book.BookType (not published): format of a book.
namespace TS.Foundation.Data.Book
{
    public enum BookType
    {
        None,
        EPUB,
        PDF
    }
}
