// Stand-in for the maker's DllWrapper.Weblog.WindowsProxyWebkit (not published): the accessor of
// the native licence object whose validity event 003's phone-to-phone scan view follows.
using DllWrapper.Register;

namespace DllWrapper.Weblog
{
    public static class WindowsProxyWebkit
    {
        public static RegisterWrapper Instance()
        {
            return __nabaa111dbbab812e2ffa3ab7.Instance();
        }
    }
}
