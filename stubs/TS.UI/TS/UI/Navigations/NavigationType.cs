// Stand-in for the maker's TS.UI.Navigations.NavigationType (not published).
namespace TS.UI.Navigations
{
    public enum NavigationType
    {
        New,
        Back,
        Forward,
    }
}
