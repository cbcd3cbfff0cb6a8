// Stand-in for the BugSplat crash-report SDK's CrashReporter (vendor SDK, not on the package registry). No
// network: each report (the exception and the files attached at that time) is kept in Reports and
// exceptionHandled is raised; the unhandled-exception handlers report and, with ExitOnError, end the process.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace BugSplat
{
    public static class CrashReporter
    {
        public delegate void Callback(Exception ex);

        public static event Callback exceptionHandled;

        public static string Database { get; private set; }
        public static string Application { get; private set; }
        public static string Version { get; private set; }
        public static bool QuietMode { get; set; }
        public static bool ExitOnError { get; set; }
        public static List<string> AdditionalFiles { get; set; } = new List<string>();
        public static List<KeyValuePair<Exception, string[]>> Reports { get; } = new List<KeyValuePair<Exception, string[]>>();

        public static void Init(string database, string application, string version)
        {
            Database = database;
            Application = application;
            Version = version;
        }

        public static void createReport(Exception ex)
        {
            lock (Reports)
            {
                Reports.Add(new KeyValuePair<Exception, string[]>(ex, AdditionalFiles.ToArray()));
            }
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
