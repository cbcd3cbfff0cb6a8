/*
 * A selectable call-history item whose display strings are derived from the wrapped record. Name
 * falls back from the name to the number, then to an empty string. Date formats the timestamp, and
 * Duration renders milliseconds as hh:mm:ss. The setters store nothing and only raise change
 * notifications.
 */
using TS.Foundation.Data.CallHistory;
using TS.Foundation.Data.Contact;
using TS.Foundation.Helper;

namespace ICareFone.ViewModel.VMDataModels.BackupDataModels
{
    public class BackupCallHistoryInfo : SelectableItemBase
    {
        private CallHistoryInfoWrapper _Info;
        public CallHistoryInfoWrapper Info
        {
            get { return _Info; }
            set { _Info = value; OnPropertyChanged("Info"); }
        }

        public string Name
        {
            get
            {
                // A null Info gives an empty string here and in Number. Date and Duration have no
                // such check and need Info to be set.
                if (Info == null)
                    return string.Empty;

                if (!string.IsNullOrWhiteSpace(Info.Name))
                    return Info.Name;
                else if (!string.IsNullOrWhiteSpace(Info.Number))
                    return Info.Number;
                else
                    return string.Empty;
            }
            set { OnPropertyChanged("Name"); }
        }

        public string Number
        {
            get
            {
                if (Info == null)
                    return string.Empty;
                return Info.Number;
            }
            set { OnPropertyChanged("Number"); }
        }
        public string Date
        {
            get => Info.Date.ToString();
            set { OnPropertyChanged("Date"); }
        }
        /// <summary>
        /// hh:mm:ss
        /// </summary>
        public string Duration
        {
            get
            {
                string duration = null;
                // Duration is in milliseconds, so 3725000 ms gives d = 3725 s, which formats as
                // 01:02:05. A zero or negative duration returns null rather than 00:00:00.
                if (Info.Duration > 0)
                {
                    double d = 1.0 * Info.Duration / 1000;
                    duration = string.Format(
                        "{0:D2}:{1:D2}:{2:D2}",
                        (int)(d / 3600),
                        (int)(d % 3600 / 60),
                        (int)(d % 60));
                }
                return duration;
            }
        }
    }
}
