// Stand-in for the maker's TS.Common.Helper.IEventProgressor (not published): the interface ProcessBase
// declares; its start, progress and cancel callbacks are called on ProcessBase itself, none through here.
namespace TS.Common.Helper
{
    public interface IEventProgressor
    {
    }
}
