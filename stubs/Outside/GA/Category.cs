// Stand-in for the analytics library's GA.Category (not published): the category of a reported event.
namespace GA
{
    public enum Category
    {
        iTunes
    }
}
