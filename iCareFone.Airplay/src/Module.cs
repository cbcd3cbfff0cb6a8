/*
 * Lets the host application configure the AirPlay module and receive its output. WriteLogger and
 * ShowBenjourSerNotRunningDialog only raise static events, so nothing is logged or shown unless
 * the host subscribes to them.
 */
using System;

namespace iCareFone.Airplay
{
    public class LogArgs : EventArgs
    {
        public string Message { get; set; }
        public Exception Error { get; set; }
    }

    public class Module
    {
        public static string AppName { get; set; }
        public static string Site { get; set; }
        public static Func<bool> CheckAirplayAvailable { get; set; }

        public static event EventHandler<LogArgs> LogEvent;
        public static event EventHandler ShowBenjourSerNotRunningDialogEvent;

        public static void WriteLogger(string msg, Exception ex = null)
        {
            // Every message gets this prefix so module entries can be told apart in the host's
            // log.
            msg = "AIRPLAY:" + msg;
            LogEvent?.Invoke(null, new LogArgs { Message = msg, Error = ex });
        }

        public static void ShowBenjourSerNotRunningDialog()
        {
            ShowBenjourSerNotRunningDialogEvent?.Invoke(null, null);
        }
    }
}
