/*
 * A selectable note item. DateCreated formats the wrapped note's creation time on each read, so
 * Info must be set first; its setter only raises a change notification.
 */
using TS.Foundation.Data.Note;
using TS.Foundation.Helper;

namespace ICareFone.ViewModel.VMDataModels.BackupDataModels
{
    public class BackupNoteInfo : SelectableItemBase
    {
        private NoteInfoWrapper _Info;
        public NoteInfoWrapper Info
        {
            get { return _Info; }
            set { _Info = value; OnPropertyChanged("Info"); }
        }
        public string DateCreated
        {
            get => Info.DateCreated.ToString();
            set => OnPropertyChanged("DateCreated");
        }
    }
}
