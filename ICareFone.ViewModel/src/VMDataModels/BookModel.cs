/*
 * Wraps a BookInfoWrapper and shows its size as a storage string, or "---" when the size is not
 * positive.
 */
using TS.Foundation.Data;
using TS.Foundation.Data.Book;
using TS.Foundation.Data.Restore;
using TS.Common.Helper;


namespace ICareFone.ViewModel.VMDataModels
{
    public class BookModel : DataModelBase<BookInfoWrapper>
    {
        public string Size
        {
            get
            {
                var size = "---";
                if (DataInfo.Size > 0)
                {
                    size = StorageExtension.ToStorage(DataInfo.Size);
                }
                return size;
            }
            // Setting only raises a change notice; the assigned value is discarded.
            set { OnPropertyChanged("Size"); }
        }
    }
}
