using System;

namespace ICareFone.ViewModel.ViewModels.Apps.PhoneToPhone
{
    /// <summary>
    /// One kind of data in a whole-phone transfer: whether the user picked it, how many items the
    /// scan found, and how far its transfer got.
    /// </summary>
    public class TransferDatasTypeItem : NotifyModelBase
    {
        private bool _isChecked = true;
        private bool _isEnabled = true;
        private int _totalCount;
        private int _succeedOrDoneCount;
        private RunStatus _status;

        public TransferDatasTypeItem(SourceDeviceType sourceDeviceType, int totalCount)
        {
            SourceDeviceType = sourceDeviceType;
            _totalCount = totalCount;
        }

        public SourceDeviceType SourceDeviceType { get; private set; }

        /// <summary>
        /// Place of the kind in the list the user sees; scan and transfer follow it.
        /// </summary>
        public int TransferIndex { get; set; }

        /// <summary>
        /// Raised with the new value when the user ticks or unticks the kind.
        /// </summary>
        internal Action<bool> CheckedChanged { get; set; }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                OnPropertyChanged("IsChecked");
                CheckedChanged?.Invoke(value);
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { _isEnabled = value; OnPropertyChanged("IsEnabled"); }
        }

        public int TotalCount
        {
            get { return _totalCount; }
            set { _totalCount = value; OnPropertyChanged("TotalCount"); }
        }

        public int SucceedOrDoneCount
        {
            get { return _succeedOrDoneCount; }
            set { _succeedOrDoneCount = value; OnPropertyChanged("SucceedOrDoneCount"); }
        }

        public RunStatus Status
        {
            get { return _status; }
            set { _status = value; OnPropertyChanged("Status"); }
        }
    }
}
