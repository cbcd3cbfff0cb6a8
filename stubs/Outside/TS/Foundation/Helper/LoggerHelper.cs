// Stand-in for the maker's TS.Foundation.Helper.LoggerHelper (not published): hands on to log4net.
using System;
using log4net;

namespace TS.Foundation.Helper
{
    public static class LoggerHelper
    {
        private static readonly ILog _log = LogManager.GetLogger("TS.Foundation");

        public static void Info(string message, params object[] args)
        {
            _log.Info(args.Length == 0 ? message : string.Format(message, args));
        }

        public static void Error(string message)
        {
            _log.Error(message);
        }

        public static void Error(string message, Exception ex)
        {
            _log.Error(message, ex);
        }

        public static void Error(string message, string detail)
        {
            _log.Error(message + " " + detail);
        }
    }
}
