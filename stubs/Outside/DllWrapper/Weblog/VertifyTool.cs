// Stand-in for the maker's DllWrapper.Weblog.VertifyTool (not published): another accessor of the
// same native licence object.
using DllWrapper.Register;

namespace DllWrapper.Weblog
{
    public static class VertifyTool
    {
        public static RegisterWrapper Instance()
        {
            return __nabaa111dbbab812e2ffa3ab7.Instance();
        }
    }
}
