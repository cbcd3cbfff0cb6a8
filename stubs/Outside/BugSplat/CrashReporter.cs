// Stand-in for the BugSplat crash-report SDK's CrashReporter (vendor SDK, not on the package registry). No
// network: a report raises exceptionHandled; the unhandled-exception handlers report and, with ExitOnError, end the process.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace BugSplat
{
    /// <summary>
    /// Init keeps none of its arguments, and QuietMode and AdditionalFiles are never read, unlike
    /// BugSplat, which posts each report to the named database with the added files attached.
    /// </summary>
    public static class CrashReporter
    {
        public delegate void Callback(Exception ex);

        public static event Callback exceptionHandled;

        public static bool QuietMode { get; set; }
        public static bool ExitOnError { get; set; }
        public static List<string> AdditionalFiles { get; set; } = new List<string>();

        public static void Init(string database, string application, string version)
        {
        }

        public static void createReport(Exception ex)
        {
            exceptionHandled?.Invoke(ex);
        }

        private static void ReportUnhandled(Exception ex)
        {
            createReport(ex);
            if (ExitOnError)
            {
                Environment.Exit(-1);
            }
        }

        public static void AppDomainUnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs e)
        {
            ReportUnhandled(e.ExceptionObject as Exception);
        }

        public static void ApplicationThreadException(object sender, ThreadExceptionEventArgs e)
        {
            ReportUnhandled(e.Exception);
        }

        public static void DispatcherUnhandledExceptionHandler(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            e.Handled = true;
            ReportUnhandled(e.Exception);
        }

        public static void TaskSchedulerUnobservedTaskExceptionHandler(object sender, UnobservedTaskExceptionEventArgs e)
        {
            e.SetObserved();
            ReportUnhandled(e.Exception);
        }
    }
}
