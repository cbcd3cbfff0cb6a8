/*
 * A selectable item that wraps a calendar record. The date properties format Info's start and end
 * with the default ToString, so Info must be set first. Their setters store nothing and only raise
 * change notifications, so bindings re-read the values.
 */
using TS.Foundation.Data.Book;
using TS.Foundation.Data.Calendar;
using TS.Foundation.Helper;

namespace ICareFone.ViewModel.VMDataModels.BackupDataModels
{
    public class BackupCalendarInfo : SelectableItemBase
    {
        private CalendarInfoWrapper _Info;
        public CalendarInfoWrapper Info
        {
            get { return _Info; }
            set { _Info = value; OnPropertyChanged("Info"); }
        }

        public string DateStarted { get => Info.DateStarted.ToString(); set => OnPropertyChanged("DateStarted"); }
        public string DateEnded { get => Info.DateEnded.ToString(); set => OnPropertyChanged("DateEnded"); }

    }
}
