/*
 * Routes the library's log output to one injected ILogBase and does nothing until InitLogger
 * supplies it. Error and exception entries are throttled through shared static fields, so a repeat
 * of the same error format or exception message within one minute is dropped. Timing lines are
 * written only when IsLogTest is set.
 */
using System;
using TS.Base;

namespace CommonRegister.Helpers
{
    class LogHelper
    {
        /// <summary>
        /// Stays null until InitLogger runs; every writer checks it first, so calls made before
        /// that are silently lost.
        /// </summary>
        private static ILogBase _logger;
        private static string lastError = string.Empty;
        private static DateTime lastErrorTime = DateTime.Now;
        private static string lastException = string.Empty;
        private static DateTime lastExceptionTime = DateTime.Now;
        public static bool IsLogTest
        {
            get;
            set;
        }
        public static void InitLogger(ILogBase logger)
        {
            _logger = logger;
        }
        public static void WriteLog(string format, params object[] paras)
        {
            try
            {
                if (_logger != null)
                {
                    _logger.WriteLog(format, paras);
                }
            }
            catch (Exception)
            { }
        }

        public static void WriteErrorLog(string format, params object[] paras)
        {
            // Only the format text is compared, not paras, and a dropped repeat does not refresh
            // the time. For example, a call at 10:00:00 logs, the same format at 10:00:30 is
            // skipped, and at 10:01:05 it logs again.
            if (lastError == format && DateTime.Now < lastErrorTime.AddMinutes(1))
            {
                return;
            }
            lastError = format;
            lastErrorTime = DateTime.Now;
            LogHelper.WriteLog("CommonRegister Error:" + format, paras);
        }

        public static void WriteTime(string descprition)
        {
            if (!IsLogTest)
            {
                return;
            }
            WriteLog(string.Format("{0}:{1}", descprition, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")));
        }

        public static void WriteExceptionLog(string format, Exception exception)
        {
            try
            {
                string em = exception.Message;
                if (lastException == em)
                {
                    // A set IsLogTest turns off the one-minute suppression for repeated messages.
                    if (DateTime.Now < lastExceptionTime.AddMinutes(1) && !IsLogTest)
                    {
                        return;
                    }
                }
                lastException = em;
                lastExceptionTime = DateTime.Now;

                if (_logger != null)
                {
                    _logger.WriteExceptionLog("CommonRegister Exception:" + format, exception);
                }
            }
            catch (Exception) { }
        }

        public static void WriteLog(object obj)
        {
            if (_logger != null)
            {
                _logger.WriteLog(obj);
            }
        }
    }
}
