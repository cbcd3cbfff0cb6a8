// Stand-in for the maker's analytics client TS.Service.WebLogService (not published): sends nothing;
// it keeps the events reported to it.
using System.Collections.Generic;
using GA;

namespace TS.Service
{
    public class WebLogService
    {
        private static readonly WebLogService _instance = new WebLogService();

        public List<string> Reports { get; } = new List<string>();

        public static WebLogService GetInstance()
        {
            return _instance;
        }

        public void GAReport(Category category, string action, string label, bool immediately = false)
        {
            lock (Reports)
            {
                Reports.Add(category + "/" + action + "/" + label);
            }
        }
    }
}
