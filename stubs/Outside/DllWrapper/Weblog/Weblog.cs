// Stand-in for the maker's DllWrapper.Weblog.Weblog (not published): the accessor of the native
// licence object that 003's phone-to-phone views use.
using DllWrapper.Register;

namespace DllWrapper.Weblog
{
    public static class Weblog
    {
        public static RegisterWrapper Instance()
        {
            return __nabaa111dbbab812e2ffa3ab7.Instance();
        }
    }
}
