/*
 * Shared transfer progress for view bindings: direction, success count, amount done, total count
 * and duplicate count, each setter raising its own change notice.
 */
using ICareFone.ViewModel.Enums;

namespace ICareFone.ViewModel.VMDatas
{
    public class TransferVMData:VMDataBase
    {
        private EnumTransferType _TransferType;
        public EnumTransferType TransferType
        {
            get { return _TransferType; }
            set
            {
                _TransferType = value;
                OnPropertyChanged("TransferType");
            }
        }

        private int _doneCount = 0;
        public int SuccessCount
        {
            get { return _doneCount; }
            set
            {
                _doneCount = value;
                OnPropertyChanged("SuccessCount");
            }
        }

        private double _doneSize = 0;
        public double DoneSize
        {
            get { return _doneSize; }
            set
            {
                _doneSize = value;
                OnPropertyChanged("DoneSize");
            }
        }

        private int _totalCount = 0;
        /// <summary>
        /// Virtual so that a subclass can compute the count. MediaTypeTransferVMData's getter
        /// derives it from its media lists, so a value assigned here is not what that subclass
        /// reads back.
        /// </summary>
        public virtual int TotalCount
        {
            get { return _totalCount; }
            set
            {
                _totalCount = value;
                OnPropertyChanged("TotalCount");
            }
        }

        /// <summary>
        /// Also virtual, so a subclass may replace both the getter and the setter.
        /// </summary>
        private int _duplicateCount = 0;
        public virtual int DuplicateCount
        {
            get { return _duplicateCount; }
            set
            {
                _duplicateCount = value;
                OnPropertyChanged("DuplicateCount");
            }
        }
    }
}
