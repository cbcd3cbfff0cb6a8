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

        /// <summary>
        /// With it set, Debug lines are written too.
        /// </summary>
        public static bool IsLogTest { get; set; }

        public static void WriteLog(object obj)
        {
            _log.Info(obj);
        }

        public static void Debug(object message)
        {
            if (IsLogTest)
            {
                _log.Info(message);
            }
        }

        public static void Info(object message)
        {
            _log.Info(message);
        }

        public static void Warn(object message)
        {
            _log.Warn(message);
        }

        public static void Warn(string message, Exception ex)
        {
            _log.Warn(message, ex);
        }

        public static void Error(object message)
        {
            _log.Error(message);
        }

        public static void Error(string message, Exception ex)
        {
            _log.Error(message, ex);
        }

        public static void Fatal(object message)
        {
            _log.Fatal(message);
        }

        public static void Fatal(string message, Exception ex)
        {
            _log.Fatal(message, ex);
        }
    }
}
