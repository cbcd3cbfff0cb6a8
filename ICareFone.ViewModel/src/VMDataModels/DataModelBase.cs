/*
 * Generic change-notifying holder for one data record, raising DataInfo whenever the record is
 * replaced.
 */
using TS.Foundation.Data;

namespace ICareFone.ViewModel.VMDataModels
{
    public class DataModelBase<T> : BaseModel
    {
        private T info;
        public T DataInfo
        {
            get
            {
                return info;
            }
            set
            {
                info = value;
                OnPropertyChanged("DataInfo");
            }
        }
    }
}
