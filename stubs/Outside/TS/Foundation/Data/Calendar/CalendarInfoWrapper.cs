// Stand-in for the maker's TS.Foundation.Data.Calendar.CalendarInfoWrapper (not published): a calendar event in a backup.
using System;

namespace TS.Foundation.Data.Calendar
{
    public class CalendarInfoWrapper
    {
        public string Key { get; set; }

        public string Title { get; set; }

        public string Note { get; set; }

        public string Location { get; set; }

        public DateTime DateStarted { get; set; }

        public DateTime DateEnded { get; set; }
    }
}
