/*
 * A header item that groups photos by day. The date is fixed at construction, and Header shows it
 * as a short date in the current culture. Count raises a change notification when it is set, and
 * Header's setter only re-notifies.
 */
using System;
using TS.Foundation.Helper;

namespace ICareFone.ViewModel.VMDataModels.BackupDataModels
{
    public class BackupPhotoGroupInfo : SelectNullableItemBase
    {
        public BackupPhotoGroupInfo(DateTime dt)
        {
            DateCreated = dt;
        }
        public DateTime DateCreated { get; private set; }

        public int _Count;
        public int Count
        {
            get { return _Count; }
            set { _Count = value; OnPropertyChanged("Count"); }
        }

        public string Header
        {
            get { return DateCreated.ToShortDateString(); }
            set { OnPropertyChanged("Header"); }
        }
    }
}
