// Stand-in for the maker's TS.Foundation.Data.CallHistory.CallHistoryInfoWrapper (not published): a call record in a backup.
using System;

namespace TS.Foundation.Data.CallHistory
{
    public class CallHistoryInfoWrapper
    {
        public string Name { get; set; }

        public string Number { get; set; }

        public DateTime Date { get; set; }

        public long Duration { get; set; }

        public CallHistoryType Type { get; set; }
    }
}
