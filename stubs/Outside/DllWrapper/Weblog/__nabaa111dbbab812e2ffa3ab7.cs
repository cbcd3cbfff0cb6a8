// Stand-in for the maker's DllWrapper.Weblog accessor of the native licence object (not published;
// the name is the one its callers use). Instance() gives the one RegisterWrapper of the process.
using DllWrapper.Register;

namespace DllWrapper.Weblog
{
    public static class __nabaa111dbbab812e2ffa3ab7
    {
        private static readonly RegisterWrapper instance = new RegisterWrapper();

        public static RegisterWrapper Instance()
        {
            return instance;
        }
    }
}
