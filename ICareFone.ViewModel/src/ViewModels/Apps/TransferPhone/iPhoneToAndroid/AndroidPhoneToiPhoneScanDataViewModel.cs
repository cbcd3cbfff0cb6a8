using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels.Apps.PhoneToPhone;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TS.Foundation.Data;
using TS.Service.ManagerEncaps;

namespace ICareFone.ViewModel.ViewModels.Apps.TransferPhone.iPhoneToAndroid
{
    /// <summary>
    /// The scan of the Android source of an Android-to-iPhone transfer. The companion app on the
    /// phone reads messages, and the other kinds, only once the user allows it there: the view's SMS
    /// and other-permission dialogs stay up meanwhile. Without a licence the scan shows what the phone
    /// holds, and no kind can be picked for the transfer.
    /// </summary>
    public class AndroidPhoneToiPhoneScanDataViewModel<T> : PhoneScanDataViewModelBase<T>
        where T : BackupTransferViewData, new()
    {
        private readonly bool _isRegistered;
        private Action _showSMSAuth, _closeSMSAuth, _showOthersAuth, _closeOthersAuth;

        public AndroidPhoneToiPhoneScanDataViewModel(bool isRegistered)
        {
            _isRegistered = isRegistered;
        }

        protected override IEnumerable<SourceDeviceType> OfferedTypes
        {
            get { return base.OfferedTypes.Where(o => o != SourceDeviceType.IntelligentTransferFileMedia); }
        }

        public void SetSMSAuth(Action show, Action close)
        {
            _showSMSAuth = show;
            _closeSMSAuth = close;
        }

        public void SetOthersAuth(Action show, Action close)
        {
            _showOthersAuth = show;
            _closeOthersAuth = close;
        }

        /// <summary>
        /// Messages were ticked: asks for the permission now, on a worker thread; unticks them when the
        /// user does not give it.
        /// </summary>
        public void CheckSMSAuth()
        {
            Task.Run(() =>
            {
                if (AllowRead(SourceDeviceType.Messages) != 0)
                {
                    ViewData.SetDataTypeSelected(SourceDeviceType.Messages, false);
                }
            });
        }

        protected override int AllowRead(SourceDeviceType type)
        {
            SourceDeviceType[] types = { type };
            if (WaitAllowed(ViewData.DeviceID1, types, false))
            {
                return 0;
            }
            bool sms = type == SourceDeviceType.Messages;
            (sms ? _showSMSAuth : _showOthersAuth)?.Invoke();
            bool allowed = WaitAllowed(ViewData.DeviceID1, types, true);
            (sms ? _closeSMSAuth : _closeOthersAuth)?.Invoke();
            return allowed ? 0 : PhoneDataManager.NotAllowed;
        }

        protected override void OnScanned(int code)
        {
            base.OnScanned(code);
            if (!_isRegistered)
            {
                ViewData.SetEnable(false);
                ViewData.IsEnabledSelectAll = false;
            }
        }

        /// <summary>
        /// The kinds picked (and open to picking) with their scan.
        /// </summary>
        public List<KeyValuePair<SourceDeviceType, RunInfo>> GetSelectedDatasa()
        {
            return QueryDatas.Where(o => ViewData.DataTypes.Any(t => t.SourceDeviceType == o.Key && t.IsChecked && t.IsEnabled)).ToList();
        }
    }
}
