// Stand-in for the maker's UpdateCom.Helpers.LogHelper (not published): the updater's logger, set by the
// program; this updater stand-in logs nothing.
using TS.Base;

namespace UpdateCom.Helpers
{
    public static class LogHelper
    {
        public static void InitLogger(ILogBase logger)
        {
        }
    }
}
