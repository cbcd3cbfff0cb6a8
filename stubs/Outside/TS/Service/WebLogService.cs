// Stand-in for the maker's analytics client TS.Service.WebLogService (not published): keeps every
// report in its own list instead of sending it.
using System.Collections.Generic;

namespace TS.Service
{
    public class WebLogService
    {
        private static readonly WebLogService _Instance = new WebLogService();
        private readonly List<string> _Reports = new List<string>();

        public static WebLogService GetInstance()
        {
            return _Instance;
        }

        public void GAReport(GA.Category category, object action, string label)
        {
            lock (_Reports)
            {
                _Reports.Add(category + "/" + action + "/" + label);
            }
        }

        /// <summary>
        /// The last flag (sent at once or queued) makes no difference here: every report is kept.
        /// </summary>
        public void GAReport(GA.Category category, object action, string label, bool immediately)
        {
            GAReport(category, action, label);
        }

        public string[] GetReports()
        {
            lock (_Reports)
            {
                return _Reports.ToArray();
            }
        }
    }
}
