/*
 * Holds a named entry and its links, both kept as plain strings.
 */
namespace iCareFone4SocialApp.Helpers
{
    public class LinksInfo
    {
        public string Name { get; set; }
        public string Links { get; set; }

    }
}
