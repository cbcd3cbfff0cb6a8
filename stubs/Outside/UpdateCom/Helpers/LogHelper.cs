// Stand-in for the maker's UpdateCom.Helpers.LogHelper (not published): the updater's logger, set by the
// program.
using TS.Base;

namespace UpdateCom.Helpers
{
    public static class LogHelper
    {
        public static ILogBase Logger { get; private set; }

        public static void InitLogger(ILogBase logger)
        {
            Logger = logger;
        }
    }
}
