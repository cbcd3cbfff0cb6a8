// Stand-in for the maker's TS.Framework.Core.IoC (not published): hands on to Caliburn.Micro.IoC,
// whose GetInstance the host sets (e.g. from its MEF container).
namespace TS.Framework.Core
{
    public static class IoC
    {
        public static T Get<T>()
        {
            return Caliburn.Micro.IoC.Get<T>();
        }
    }
}
