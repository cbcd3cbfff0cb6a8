/*
 * Selectable backup list entry holding a BookmarkInfoWrapper and raising a change notice whenever
 * Info is replaced.
 */
using TS.Foundation.Data;
using TS.Foundation.Data.Bookmark;

namespace ICareFone.ViewModel.VMDataModels.BackupDataModels
{
    public class BackupBookmarkInfo : SelectableItemBase
    {
        private BookmarkInfoWrapper _Info;

        public BookmarkInfoWrapper Info
        {
            get { return _Info; }
            set
            {
                _Info = value;
                OnPropertyChanged("Info");
            }
        }
    }
}
