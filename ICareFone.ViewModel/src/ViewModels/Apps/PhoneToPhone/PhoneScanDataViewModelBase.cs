using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewDataModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using TS.Common.Helper;
using TS.Foundation.Data;
using TS.Foundation.Data.Device;
using TS.Service.ManagerEncaps;

namespace ICareFone.ViewModel.ViewModels.Apps.PhoneToPhone
{
    /// <summary>
    /// The scan of a whole-phone transfer: reads the kinds of data the user picked from the source
    /// phone (device 1) into a cache folder on this computer and counts them.
    /// </summary>
    public class PhoneScanDataViewModelBase<T> : AppBaseViewModel<T>
        where T : BackupTransferViewData, new()
    {
        /// <summary>
        /// ViewData.ScanRunnedResult after a scan: some kinds could not be read.
        /// </summary>
        public const int ScanPartData = 1;

        /// <summary>
        /// ViewData.ScanRunnedResult: a phone was disconnected during the scan.
        /// </summary>
        public const int ScanDeviceDisconnected = 2;

        /// <summary>
        /// ViewData.ScanRunnedResult: every kind picked was read.
        /// </summary>
        public const int ScanSucceed = 4;

        protected readonly PhoneDataManager PhoneData = new PhoneDataManager();
        private List<SourceDeviceType> _lastScan = new List<SourceDeviceType>();
        private volatile bool _authCancelled;

        /// <summary>
        /// The last scan of each kind: Code its result, TotalCount the items read.
        /// </summary>
        public Dictionary<SourceDeviceType, RunInfo> QueryDatas { get; } = new Dictionary<SourceDeviceType, RunInfo>();

        /// <summary>
        /// The folder the scan reads the data into, one sub-folder a kind (a new one in the cache
        /// folder when none is set).
        /// </summary>
        public string ScanCacheFolder { get; set; }

        public bool IsScanningData { get; private set; }

        /// <summary>
        /// The kinds the source phone offers, in the order shown.
        /// </summary>
        protected virtual IEnumerable<SourceDeviceType> OfferedTypes
        {
            get { return Enum.GetValues(typeof(SourceDeviceType)).Cast<SourceDeviceType>(); }
        }

        public override void Init()
        {
            base.Init();
            ViewData.InitDataTypes(OfferedTypes);
            ViewData.ScanRunnedResult = 0;
        }

        public override void Stop()
        {
            _authCancelled = true;
            base.Stop();
        }

        /// <summary>
        /// Reads the kinds given on a worker thread. A kind that fails does not stop the others;
        /// a stop or a lost phone does.
        /// </summary>
        public void ScanData(List<SourceDeviceType> types)
        {
            _lastScan = types.ToList();
            RunInBackground(() =>
            {
                IsScanningData = true;
                ScanCacheFolder = WorkFolder(ScanCacheFolder);
                QueryDatas.Clear();
                int code = 0;
                foreach (SourceDeviceType type in _lastScan)
                {
                    int result = RunStep(EnumOperateType_Transfer.GetAllListInfo, () => ScanType(type));
                    code = code == 0 ? result : code;
                    if (result == ConstMsgCode.CoreTransfer_OperationStop || result == ConstMsgCode.DeviceManageCode.DeviceDisconected)
                    {
                        break;
                    }
                }
                IsScanningData = false;
                ViewData.ScanRunnedResult = code == 0 ? ScanSucceed : DeviceHelper.IsDeviceConnect(ViewData.DeviceID1) ? ScanPartData : ScanDeviceDisconnected;
                OnScanned(code);
                return code;
            });
        }

        public void ReScan()
        {
            ScanData(_lastScan);
        }

        private int ScanType(SourceDeviceType type)
        {
            string folder = Path.Combine(ScanCacheFolder, type.ToString());
            DiskHelper.DeleteDirectory(folder);
            int code = AllowRead(type);
            if (code == 0)
            {
                code = PhoneData.ExportItems(ViewData.DeviceID1, type.ToString(), folder, OnVMProgressUpdated);
            }
            int count = Directory.Exists(folder) ? Directory.GetFiles(folder).Length : 0;
            QueryDatas[type] = new RunInfo(code, ViewData, count, count);
            foreach (TransferDatasTypeItem item in ViewData.DataTypes.Where(o => o.SourceDeviceType == type))
            {
                item.TotalCount = count;
            }
            return code;
        }

        /// <summary>
        /// 0 when the kind may be read from the source phone.
        /// </summary>
        protected virtual int AllowRead(SourceDeviceType type)
        {
            return 0;
        }

        /// <summary>
        /// After a scan, with its code.
        /// </summary>
        protected virtual void OnScanned(int code)
        {
            GAAction?.Invoke("Transfer", "Transfer_ScanResult", ViewData.ScanRunnedResult.ToString());
        }

        /// <summary>
        /// Waits until the user allows the kinds on the phone; false when the wait is cancelled or the
        /// phone goes. Without wait it only asks, and a new request begins (an earlier cancel is
        /// forgotten).
        /// </summary>
        protected bool WaitAllowed(string deviceId, IEnumerable<SourceDeviceType> types, bool wait)
        {
            _authCancelled &= wait;
            while (!types.All(o => PhoneData.IsAllowed(deviceId, o.ToString())))
            {
                if (!wait || _authCancelled || !DeviceHelper.IsDeviceConnect(deviceId))
                {
                    return false;
                }
                Thread.Sleep(100);
            }
            return true;
        }

        /// <summary>
        /// Gives up waiting for the user's permission.
        /// </summary>
        public void CancelAuth()
        {
            _authCancelled = true;
        }

        /// <summary>
        /// A phone was disconnected: a phone of this transfer is dropped and the scan ends.
        /// </summary>
        public void DeviceDisconnected(IDeviceContextBase deviceContext)
        {
            if (!DropDevice(deviceContext))
            {
                return;
            }
            ViewData.ScanRunnedResult = ScanDeviceDisconnected;
        }
    }
}
