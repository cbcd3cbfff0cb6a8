/*
 * Integer result codes a view model sets, so callers can tell success (0) from stops, cancels and
 * device or transfer faults.
 */
namespace ICareFone.ViewModel
{
    /// <summary>Result codes a view model returns in RunInfo.Code.</summary>
    public static class ConstMsgCode
    {
        public const int OK = 0;
        public const int CoreTransfer_OperationStop = 19;
        public const int BackupCancel = 21;

        /// <summary>
        /// Device codes are grouped apart but share one int space with the others.
        /// </summary>
        public static class DeviceManageCode
        {
            public const int DeviceDisconected = 20;
            public const int DeviceStateInconformity = 1000019;
        }

        public static class TransferCode
        {
            public const int DataIsBeErrored = 100021;
        }
    }
}
