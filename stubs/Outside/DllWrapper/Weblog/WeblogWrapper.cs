// Stand-in for the maker's DllWrapper.Weblog.WeblogWrapper (not published): the usage-report (analytics)
// client. No network: every report is kept in Reports; GABufferTotal is how many it holds, and
// TerminateGAThread ends the intake.
using System.Collections.Generic;

namespace DllWrapper.Weblog
{
    public class WeblogWrapper
    {
        private static readonly WeblogWrapper _instance = new WeblogWrapper();
        private bool _terminated;

        public static WeblogWrapper Instance()
        {
            return _instance;
        }

        public List<string> Reports { get; } = new List<string>();

        private void Keep(params object[] fields)
        {
            lock (Reports)
            {
                if (!_terminated)
                {
                    Reports.Add(string.Join("|", fields));
                }
            }
        }

        public void GAReport(int pid, string category, string action, string label, string dimension, string email)
        {
            Keep(pid, category, action, label, dimension, email);
        }

        public void GAReportAsyn(int pid, string category, string action, string label, string dimension, string email)
        {
            Keep(pid, category, action, label, dimension, email);
        }

        public void CoreFuncReportAsyn(int pid, string coreFuncName, string detail, int value, string category, string action,
            Dictionary<string, string> labels, string label, string dimension, string email)
        {
            Keep(pid, coreFuncName, detail, value, category, action, labels == null ? null : string.Join(",", labels), label, dimension, email);
        }

        public int GABufferTotal()
        {
            lock (Reports)
            {
                return Reports.Count;
            }
        }

        public void TerminateGAThread(int timeoutMs)
        {
            lock (Reports)
            {
                _terminated = true;
            }
        }
    }
}
