/*
 * A selectable item that wraps a book record. Setting Info raises a change notification, and Name
 * reads straight through to Info, so Info must be set before Name is read.
 */
using TS.Foundation.Data.Book;
using TS.Foundation.Helper;

namespace ICareFone.ViewModel.VMDataModels.BackupDataModels
{
    /// <summary>
    /// book model
    /// </summary>
    public class BackupBooksInfo : SelectableItemBase
    {
        private BookInfoWrapper _Info;
        public BookInfoWrapper Info
        {
            get { return _Info; }
            set { _Info = value; OnPropertyChanged("Info"); }
        }

        public string Name
        {
            get => Info.Name;
        }
    }
}
