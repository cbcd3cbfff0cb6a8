using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels.Apps.PhoneToPhone;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using TS.Common.Helper;
using TS.Foundation.Data;
using TS.Foundation.Data.Device;
using TS.Service.ManagerEncaps;

namespace ICareFone.ViewModel.ViewModels.Apps.TransferPhone
{
    /// <summary>
    /// The transfer of a whole-phone transfer: puts the kinds the scan read on the target phone
    /// (device 2). The iPhone of the pair must trust this computer first; the view's trust dialog
    /// stays up meanwhile.
    /// </summary>
    public class PhoneTransferDataViewModelBase<T> : AppBaseViewModel<T>
        where T : BackupTransferViewData, new()
    {
        protected readonly PhoneDataManager PhoneData = new PhoneDataManager();
        private readonly Dictionary<string, Action> _uiActions = new Dictionary<string, Action>();
        private Action _succeeded;
        private string _cacheFolder;

        /// <summary>
        /// The kinds to move, in order.
        /// </summary>
        public List<SourceDeviceType> GetTransferDatas { get; } = new List<SourceDeviceType>();

        public override void Init()
        {
            base.Init();
            ViewData.TransferRunStatus = RunStatus.Preparing;
            ViewData.TransferRunnedResult = TransferRunnedResult.None;
        }

        /// <summary>
        /// The kinds to move (with their scan); showDevicePassword and closeDevicePassword open and
        /// close the trust dialog.
        /// </summary>
        public void SetTransferDataAsync(IEnumerable<KeyValuePair<SourceDeviceType, RunInfo>> datas, Action showDevicePassword = null, Action closeDevicePassword = null)
        {
            GetTransferDatas.Clear();
            GetTransferDatas.AddRange(datas.Select(o => o.Key));
            if (showDevicePassword != null)
            {
                SetUIAction("showDevicePassword", showDevicePassword).SetUIAction("closeDevicePassword", closeDevicePassword);
            }
        }

        public PhoneTransferDataViewModelBase<T> SetUIAction(string name, Action action)
        {
            _uiActions[name] = action;
            return this;
        }

        /// <summary>
        /// The folder the scan read the data into; without one the data is read from the source now,
        /// into ViewData.AndroidDecryptfolder (a new folder in the cache folder when none is set).
        /// </summary>
        public void SetCacheFolder(string folder)
        {
            _cacheFolder = folder;
        }

        /// <summary>
        /// Called after a transfer of every kind succeeded.
        /// </summary>
        public void SetsuccefullyTransferJumpAction(Action action)
        {
            _succeeded = action;
        }

        public void SetTransferRunnedResult(TransferRunnedResult result)
        {
            ViewData.TransferRunnedResult = result;
        }

        public void SetTransferDataRunStatus(RunStatus status)
        {
            ViewData.TransferRunStatus = status;
        }

        /// <summary>
        /// Moves the kinds on a worker thread. A kind that fails does not stop the others; a stop or a
        /// lost phone does.
        /// </summary>
        public void StartTransferDataAsync()
        {
            RunInBackground(() =>
            {
                ViewData.TransferRunStatus = RunStatus.Running;
                int code = RunStep(EnumOperateType_Transfer.CheckDeviceConnectWithDeviceID, WaitTrust);
                foreach (SourceDeviceType type in code == 0 ? GetTransferDatas.ToList() : new List<SourceDeviceType>())
                {
                    TransferDatasTypeItem item = ViewData.TransferDataTypes.FirstOrDefault(o => o.SourceDeviceType == type) ?? new TransferDatasTypeItem(type, 0);
                    item.Status = RunStatus.Running;
                    int result = RunStep(EnumOperateType_Transfer.DataTransferProgress, () => TransferType(type, item));
                    item.Status = RunStatus.Completed;
                    code = code == 0 ? result : code;
                    if (result == ConstMsgCode.CoreTransfer_OperationStop || result == ConstMsgCode.DeviceManageCode.DeviceDisconected)
                    {
                        break;
                    }
                }
                ViewData.TransferRunnedResult = code == 0 ? TransferRunnedResult.Succeed
                    : DeviceHelper.IsDeviceConnect(ViewData.DeviceID1) && DeviceHelper.IsDeviceConnect(ViewData.DeviceID2) ? TransferRunnedResult.PartData : TransferRunnedResult.DeviceDisconnected;
                ViewData.TransferRunStatus = RunStatus.Completed;
                GAAction?.Invoke("Transfer", "Transfer_Result", ViewData.TransferRunnedResult.ToString());
                if (code == 0)
                {
                    _succeeded?.Invoke();
                }
                return code;
            });
        }

        /// <summary>
        /// 0 once the iPhone of the pair trusts this computer.
        /// </summary>
        private int WaitTrust()
        {
            IDeviceContext iPhone = (ViewData.DeviceContext1 as IDeviceContext) ?? (ViewData.DeviceContext2 as IDeviceContext);
            if (iPhone == null || DeviceHelper.IsIOSUnlockAndTrusted(iPhone.DeviceID))
            {
                return 0;
            }
            UIAction("showDevicePassword");
            while (!DeviceHelper.IsIOSUnlockAndTrusted(iPhone.DeviceID) && !ViewData.IsStopping && DeviceHelper.IsDeviceConnect(iPhone.DeviceID))
            {
                Thread.Sleep(100);
            }
            UIAction("closeDevicePassword");
            return DeviceHelper.IsIOSUnlockAndTrusted(iPhone.DeviceID) ? 0 : ViewData.IsStopping ? ConstMsgCode.CoreTransfer_OperationStop : ConstMsgCode.DeviceManageCode.DeviceDisconected;
        }

        private void UIAction(string name)
        {
            if (_uiActions.TryGetValue(name, out Action action))
            {
                action?.Invoke();
            }
        }

        private int TransferType(SourceDeviceType type, TransferDatasTypeItem item)
        {
            string folder = Path.Combine(_cacheFolder ?? (ViewData.AndroidDecryptfolder = WorkFolder(ViewData.AndroidDecryptfolder)), type.ToString());
            if (_cacheFolder == null)
            {
                DiskHelper.DeleteDirectory(folder);
                int code = PhoneData.ExportItems(ViewData.DeviceID1, type.ToString(), folder, OnVMProgressUpdated);
                if (code != 0)
                {
                    return code;
                }
            }
            return PhoneData.ImportItems(ViewData.DeviceID2, type.ToString(), folder, (done, total) =>
            {
                item.SucceedOrDoneCount = done;
                return OnVMProgressUpdated(done, total);
            });
        }

        /// <summary>
        /// A phone was disconnected: a phone of this transfer is dropped and the transfer ends.
        /// </summary>
        public void DeviceDisconnected(IDeviceContextBase deviceContext)
        {
            if (!DropDevice(deviceContext))
            {
                return;
            }
            ViewData.TransferRunnedResult = TransferRunnedResult.DeviceDisconnected;
            ViewData.TransferRunStatus = RunStatus.Completed;
        }
    }
}
