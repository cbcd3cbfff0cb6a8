/*
 * Wraps an AppInfoWrapper and shows its app size and document size as storage strings, or "---"
 * when a size is zero or negative.
 */
using TS.Foundation.Data;
using TS.Foundation.Data.App;
using TS.Common.Helper;

namespace ICareFone.ViewModel.VMDataModels
{
    public class AppModel : DataModelBase<AppInfoWrapper>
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
            // The setter discards its value and only raises a change notice, so bindings read the
            // getter again after DataInfo's size changes.
            set { OnPropertyChanged("Size"); }
        }

        public string DocumentSize
        {
            get
            {
                var size = "---";
                if (DataInfo.DocumentSize > 0)
                {
                    size = StorageExtension.ToStorage(DataInfo.DocumentSize);
                }
                return size;
            }
            set { OnPropertyChanged("DocumentSize"); }
        }
    }
}
