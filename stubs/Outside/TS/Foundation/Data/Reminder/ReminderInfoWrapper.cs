// Stand-in for the maker's TS.Foundation.Data.Reminder.ReminderInfoWrapper (not published): a reminder in a backup.
using System;

namespace TS.Foundation.Data.Reminder
{
    public class ReminderInfoWrapper
    {
        public string Title { get; set; }

        public string List { get; set; }

        public DateTime Date { get; set; }

        public bool Completed { get; set; }
    }
}
