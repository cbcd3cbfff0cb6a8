/*
 * Base state for view data: stopping and running flags, a numeric result with its enum view,
 * result details and the current operation.
 */
using TS.Foundation.Data;
using ICareFone.ViewModel.Enums;

namespace ICareFone.ViewModel.VMDatas
{
    public class VMDataBase : NotifyModelBase
    {
        private bool _isStopping;
        public bool IsStopping
        {
            get { return _isStopping; }
            set
            {
                _isStopping = value;
                OnPropertyChanged("IsStopping");
            }
        }

        private bool _isRunning;
        public bool IsRunning
        {
            get { return this._isRunning; }
            set { this._isRunning = value; OnPropertyChanged("IsRunning"); }
        }

        private int _resultValue;
        public int ResultValue
        {
            get { return _resultValue; }
            // Raises ResultType as well, because that property has no field of its own and is
            // computed from _resultValue.
            set { _resultValue = value; OnPropertyChanged("ResultValue"); OnPropertyChanged("ResultType"); }
        }

        public EnumResultType ResultType
        {
            // The cast accepts any int, so a value with no matching EnumResultType member passes
            // through unchanged.
            get { return (EnumResultType)_resultValue; }
        }

        private RunInfo _resultInfo;
        public RunInfo ResultInfo
        {
            get { return _resultInfo; }
            set { _resultInfo = value; OnPropertyChanged("ResultInfo"); }
        }

        /// <summary>
        /// Only code in this assembly can set it.
        /// </summary>
        public EnumViewModelOperateType CurrentOperate { get; internal set; }
    }
}
