// Stand-in for the maker's TS.Common.ILogBase (not published): a logger the program hands to the
// framework's components.
namespace TS.Common
{
    public interface ILogBase
    {
    }
}
