/*
 * A selectable reminder item. Date formats the wrapped reminder's date and returns an empty string
 * when its Ticks are zero. Info must be set first, and the setter only raises a change
 * notification.
 */
using TS.Foundation.Data.Reminder;
using TS.Foundation.Helper;

namespace ICareFone.ViewModel.VMDataModels.BackupDataModels
{
    public class BackupReminderInfo : SelectableItemBase
    {
        private ReminderInfoWrapper _Info;
        public ReminderInfoWrapper Info
        {
            get { return _Info; }
            set { _Info = value; OnPropertyChanged("Info"); }
        }
        public string Date {
            get
            {
                if (Info.Date.Ticks == 0)
                    return "";
                return Info.Date.ToString();
            }
            set => OnPropertyChanged("Date");
        }
    }
}
