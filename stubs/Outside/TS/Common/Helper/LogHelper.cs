// Stand-in for the maker's TS.Common.Helper.LogHelper (not published): writes through log4net.
using System;
using log4net;

namespace TS.Common.Helper
{
    public static class LogHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(LogHelper));

        private static string Text(string message, object[] args)
        {
            if (args == null || args.Length == 0)
            {
                return message;
            }
            return message != null && message.Contains("{0}") ? string.Format(message, args) : message + " " + string.Join(" ", args);
        }

        public static void WriteLog(string message, params object[] args)
        {
            _log.Info(Text(message, args));
        }

        public static void WriteErrorLog(string message, params object[] args)
        {
            _log.Error(Text(message, args));
        }

        public static void WriteErrorLog(string message, Exception ex)
        {
            _log.Error(message, ex);
        }

        public static void WriteExceptionLog(string message, Exception ex)
        {
            _log.Error(message, ex);
        }
    }
}
