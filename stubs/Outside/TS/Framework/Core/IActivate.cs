// Stand-in for the maker's TS.Framework.Core.IActivate (not published): synchronous activation.
namespace TS.Framework.Core
{
    public interface IActivate
    {
        void Activate();
    }
}
