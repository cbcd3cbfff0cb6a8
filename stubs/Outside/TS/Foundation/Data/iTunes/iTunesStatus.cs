// Stand-in for the maker's TS.Foundation.Data.iTunes.iTunesStatus (not published): which iTunes is
// installed (from Apple, from the Microsoft store, none).
namespace TS.Foundation.Data.iTunes
{
    public enum iTunesStatus
    {
        None,
        Apple,
        Microsoft,
    }
}
