/*
 * Progress and selection state for a device and iTunes transfer. It extends TransferVMData with
 * the count of files still to transfer, the selected types and files, the total selected bytes and
 * the estimated seconds remaining. Every setter stores the value and raises a change notice under
 * the property's own name, even when the value is unchanged, so bound views refresh on each
 * assignment.
 */
using ICareFone.ViewModel.Enums;

namespace ICareFone.ViewModel.VMDatas
{
    public class DeviceITunesVMData : TransferVMData
    {       
        private int _needTransferFileCount;
        public int NeedTransferFileCount 
        {
            get { return _needTransferFileCount; }
            set 
            {
                _needTransferFileCount = value;
                OnPropertyChanged("NeedTransferFileCount");
            }
        }

        private int _selectedTypeCount;
        public int SelectedTypeCount
        {
            get { return _selectedTypeCount; }
            set
            {
                _selectedTypeCount = value;
                OnPropertyChanged("SelectedTypeCount");
            }
        }

        private int _selectedFileCount;
        public int SelectedFileCount
        {
            get { return _selectedFileCount; }
            set
            {
                _selectedFileCount = value;
                OnPropertyChanged("SelectedFileCount");
            }
        }

        /// <summary>
        /// Kept as a long so that byte totals beyond the range of int fit.
        /// </summary>
        private long _selectedFileSize;
        public long SelectedFileSize
        {
            get { return _selectedFileSize; }
            set 
            {
                _selectedFileSize = value;
                OnPropertyChanged("SelectedFileSize");
            }
        }

        private double _remainSeconds;
        public double RemainSeconds
        {
            get { return _remainSeconds; }
            set 
            {
                _remainSeconds = value;
                OnPropertyChanged("RemainSeconds");
            }
        }
    }
}
