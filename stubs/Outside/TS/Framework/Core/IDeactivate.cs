// Stand-in for the maker's TS.Framework.Core.IDeactivate (not published): synchronous deactivation.
namespace TS.Framework.Core
{
    public interface IDeactivate
    {
        void Deactivate(bool close);
    }
}
