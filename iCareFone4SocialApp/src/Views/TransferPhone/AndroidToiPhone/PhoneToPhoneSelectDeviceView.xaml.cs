/*
 * Lets the user pick a source and a destination phone for an Android-to-iPhone or
 * iPhone-to-Android transfer, then switches the main window to the scanning view. RefreshDevices
 * keeps _deviceStates in step with the _devices list, puts the non-iOS devices in cb1 and the iOS
 * devices in cb2, and restores or picks a selection in each. Each selection change queues that
 * device ID for a trust check, and a single background task works through the queue in order,
 * setting each entry's State. The static TransferViewHelperBase.S_TransferType decides which combo
 * is the source, where each combo sits in the grid, and which view helper, view model and run view
 * Start Transfer creates. Before the view changes, both combos must have a selection and the
 * registration and device-limit checks must pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using ICareFone.ViewModel.ViewModels.Apps.PhoneToPhone;
using log4net;
using ICareFone.ViewModel.Enums;
using iCareFone4SocialApp.ViewDataModels;
using iCareFone4SocialApp.Views.Dialogs;
using TS.Foundation.Data.Device;

using TS.MvvmLight.Command;
using iCareFone4SocialApp.Helpers.PhoneToPhone.AndroidToiPhone;
using DllWrapper.Weblog;
using iCareFone4SocialApp.Enums;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.Helpers.TransferHelper;
using iCareFone4SocialApp.Views.Dialogs.PhoneTransfer;
using ICareFone.ViewModel.ViewModels.Apps.TransferPhone.iPhoneToAndroid;
using iCareFone4SocialApp.Helpers.TransferPhone.IPhoneToAndroid;
using CommonRegister.Helpers;
using TS.Common.Helper;
using iCareFone4SocialApp.Views.TransferPhone.Home;

namespace iCareFone4SocialApp.Views.TransferPhone.AndroidToiPhone
{
    /// <summary>
    /// PhoneToPhoneSelectDeviceView.xaml 的交互逻辑
    /// </summary>
    public partial class PhoneToPhoneSelectDeviceView : SelectBaseView
    {
        /// <summary>
        /// Holds one DeviceStateInfo per device from _devices. Entries for devices that stay
        /// connected are reused across refreshes, so their connection State survives a list
        /// rebuild.
        /// </summary>
        protected List<DeviceStateInfo> _deviceStates = new List<DeviceStateInfo>();
        /// <summary>
        /// True only while AutoSelect is setting a combo's value. CBSelectionChanged reads it to
        /// tell a programmatic selection from one made by the user.
        /// </summary>
        private bool isAutoSelect = false;
        /// <summary>
        /// sourceDevices is always the non-iOS list bound to cb1 and targetDevices the iOS list
        /// bound to cb2, whatever the transfer direction. For iPhone-to-Android the iOS combo is
        /// actually the source.
        /// </summary>
        private IList<DeviceStateInfo> sourceDevices, targetDevices;
        /// <summary>
        /// Binds the view to itself, so commands such as Retrycommand resolve against it until a
        /// transfer starts and replaces the DataContext with the view model's data.
        /// </summary>
        public PhoneToPhoneSelectDeviceView()
        {
            InitializeComponent();
            this.DataContext = this;
            InitTransferType("","");
        }

        public PhoneToPhoneSelectDeviceView(string deviceid1, string deviceid2):this()
        {
            InitTransferType(deviceid1, deviceid2);
        }

        /// <summary>
        /// Builds a new command on every read. Its parameter is a device ID, which is queued for
        /// another trust check.
        /// </summary>
        public RelayCommand<string> Retrycommand
        {
            get { return new RelayCommand<string>(p => ExcuteRetry(p),false); }
        }

        private void ExcuteRetry(string deviceid)
        {
            CheckDeviceStatesAsync(deviceid);
        }

        /// <summary>
        /// In Arabic the layout runs right to left, so the arrow between the two combos points left
        /// instead of right.
        /// </summary>
        protected override void OnViewUpdateUI()
        {
            if (AppViewHelper.LanguageService.IsArab)
            {
                img_transferType.Source = (DrawingImage)this.FindResource("DrawingImage_LeftArrow");
            }
            else
            {
                img_transferType.Source = (DrawingImage)this.FindResource("DrawingImage_RightArrow");
            }
        }

        /// <summary>
        /// Brings _deviceStates in line with _devices by matching DeviceID, so existing entries
        /// keep their State. For example, with states {A, B} and devices {B, C}, A is removed, C is
        /// added as a new entry, and B keeps whatever State it already had. On the first call, when
        /// the list is empty, every device is simply wrapped.
        /// </summary>
        public void UpdateDeviceSource()
        {
            List<string> removeDevices = null;
            if (_deviceStates.Count <= 0)
            {
                foreach (var d in _devices)
                {
                    _deviceStates.Add(new DeviceStateInfo(d));
                }
            }
            else
            {
                removeDevices = new List<string>();
                // Removal is collected first and applied after the loop, because removing from
                // _deviceStates while enumerating it would throw.
                foreach (var d in _deviceStates)
                {
                    if (!_devices.Any(p => p.DeviceID == d.Device.DeviceID))
                    {
                        removeDevices.Add(d.Device.DeviceID);
                    }
                }
                if (removeDevices.Count > 0)
                {
                    foreach (var d in removeDevices)
                    {
                        _deviceStates.Remove(_deviceStates.Where(p => p.Device.DeviceID == d).FirstOrDefault());
                    }
                    removeDevices.Clear();
                }
                foreach (var d in _devices)
                {
                    if (!_deviceStates.Any(p => p.Device.DeviceID == d.DeviceID))
                    {
                        _deviceStates.Add(new DeviceStateInfo(d));
                    }
                }
            }
        }


        /// <summary>
        /// Does nothing to the combos when _devices is null. In that case it only empties
        /// _deviceStates, so stale entries cannot be matched later.
        /// </summary>
        protected override void RefreshDevices()
        {
            if (_devices != null)
            {
                LogHelper.Info("RefreshDevices");
                UpdateDeviceSource();
                // The selected device IDs are read before the item sources are replaced, because
                // replacing ItemsSource can drop the current selection. SetSelectValue then
                // restores them.
                var value1 = cb1.SelectedValue;
                var value2 = cb2.SelectedValue;
                // Each combo is cleared to null before it gets the new list. This makes it rebind
                // even when the new list holds the same items.
                cb1.ItemsSource = sourceDevices = null;
                cb2.ItemsSource = targetDevices = null;
                cb1.ItemsSource = sourceDevices = _deviceStates.Where(o => !o.Device.IsIOSDevice).ToList();
                cb2.ItemsSource = targetDevices = _deviceStates.Where(o => o.Device.IsIOSDevice).ToList();
                // A combo with no device of its kind is disabled, so the user cannot open an empty
                // list.
                cb1.IsEnabled = sourceDevices.Count > 0;
                cb2.IsEnabled = targetDevices.Count > 0;
                SetSelectValue(value1, value2, sourceDevices, targetDevices);
            }
            else
            {
                _deviceStates.Clear();
            }
        }

        public override void OnClickMainWindowGoBackButton(ExecutedRoutedEventArgs obj)
        {
            MainWindow.ChangeView(new PhoneToPhoneHomePageView(), false);
        }

        protected override void OnOperateMiddleChanged(object obj)
        {
            _viewHelper.OperateMiddleChanged(obj);
        }

        /// <summary>
        /// Picks the run view from the static transfer type. Any other type gives null. Both
        /// branches read _viewModel, so this must run after Transfer_AndroidToIOS or
        /// Transfer_IOSToAndroid has created and initialized it.
        /// </summary>
        protected override ViewsBase CreateRunView()
        {
            if (TransferViewHelperBase.S_TransferType == TransferType.TransferAndroidToiPhone)
            {
                 return CreateAndroidToiPhoneRunView();
                
            }
            if (TransferViewHelperBase.S_TransferType == TransferType.TransferiPhoneToAndroid)
            {
                return CreateiPhoneToAndroidRunView();
            }
            return null;
        }

        /// <summary>
        /// Wires the Android-to-iPhone scan view model to the shared ViewData of _viewModel. The
        /// helper must read _viewModel (InitViewData) before its ViewData.DeviceName1 is used by
        /// the SMS and other authorization dialog callbacks. The registration flag passed to the
        /// constructor is true only when a Weblog instance exists and reports IsRegsitered.
        /// </summary>
        private ViewsBase CreateAndroidToiPhoneRunView()
        {
            AndroidToiPhoneScanAndroidDataViewHelper helper = new AndroidToiPhoneScanAndroidDataViewHelper();
            AndroidPhoneToiPhoneScanDataViewModel<TransferViewData> viewModel = new AndroidPhoneToiPhoneScanDataViewModel<TransferViewData>((Weblog.Instance() != null && Weblog.Instance().IsRegsitered()));
            viewModel.SetGAAction(GAHelper.ReportGAAsyn);
            helper.InitViewData(_viewModel);
            viewModel.SetViewData(_viewModel.ViewData);
            viewModel.SetSMSAuth(() => { helper.ShowSMSAuthDiag(helper.ViewData.DeviceName1); }, helper.CloseSMSAuthDiag);
            viewModel.SetOthersAuth(() => { helper.ShowOthersAuthDiag(helper.ViewData.DeviceName1); }, helper.CloseOthersAuthDiag);
            return new PhoneToPhoneScanSouceDeviceDataView(viewModel, helper);
        }

        /// <summary>
        /// Same wiring for iPhone to Android, but without the Weblog registration flag or any
        /// authorization dialog callbacks.
        /// </summary>
        private ViewsBase CreateiPhoneToAndroidRunView()
        {
            IPhoneToAndroidScanIPhoneDataViewHelper viewhelper = new IPhoneToAndroidScanIPhoneDataViewHelper();
            IPhoneToAndroidPhoneScanDataViewModel<TransferViewData> viewModel = new IPhoneToAndroidPhoneScanDataViewModel<TransferViewData>();
            viewhelper.InitViewData(_viewModel);
            viewModel.SetGAAction(GAHelper.ReportGAAsyn);
            viewModel.SetViewData(_viewModel.ViewData);
            return new PhoneToPhoneScanSouceDeviceDataView(viewModel, viewhelper);
        }

        /// <summary>
        /// Keeps each previous selection only if that ID is still in its list. Otherwise it picks
        /// the first device whose ID differs from the other combo's value. For example, if cb1 held
        /// "A1", which was unplugged, and cb2 still holds "I1", cb1 gets the first non-iOS device
        /// whose ID is not "I1". If both lists are empty, both values end up null.
        /// </summary>
        private void SetSelectValue(object selectValue1, object selectValue2, IList<DeviceStateInfo> devices1, IList<DeviceStateInfo> devices2)
        {
            selectValue1 = FindDeviceID(selectValue1, devices1);
            selectValue2 = FindDeviceID(selectValue2, devices2);
            if (selectValue1 == null)
            {
                selectValue1 = FindDifferentDeviceID(selectValue2,devices1);
            }
            if (selectValue2 == null)
            {
                selectValue2 = FindDifferentDeviceID(selectValue1, devices2);
            }
            // Before the view is loaded nothing is selected; OnViewLoad refreshes the list again
            // once it is.
            if (isFirstSelect)
            {
                // The first-select flag is cleared only once the view is loaded. From then on
                // every refresh auto-selects.
                if (this.IsLoaded)
                {
                    isFirstSelect = false;
                }
            }
            if (!isFirstSelect)
            {
                AutoSelect(cb1, selectValue1);
                AutoSelect(cb2, selectValue2);
            }
        }

        /// <summary>
        /// Checked under the same lock as every enqueue and dequeue, because the worker task and
        /// the UI thread both touch the queue.
        /// </summary>
        private bool HasPendingCheck()
        {
            lock (waitCheckDeviceList)
            {
                return waitCheckDeviceList.Count > 0;
            }
        }

        /// <summary>
        /// Returns the ID of the first device whose ID is not the given value. A null value is
        /// compared as "", so the first device with a non-empty ID is taken. It returns null for a
        /// null or empty list, or when every ID matches.
        /// </summary>
        private object FindDifferentDeviceID(object selectValue2, IList<DeviceStateInfo> devices)
        {
            if (devices == null || devices.Count <= 0)
            { return null; }
            string dID = selectValue2 == null ? "" : selectValue2.ToString();
            for (int i = 0; i < devices.Count; i++)
            {
                var device = devices[i];
                if (device.Device.DeviceID != dID)
                {
                    return device.Device.DeviceID;
                }
            }
            return null;
        }

        /// <summary>
        /// Treats the combo's SelectedValue as a device ID through ToString. It returns the value
        /// unchanged when some device in the list has that ID, and null otherwise.
        /// </summary>
        private object FindDeviceID(object selectValue,IList<DeviceStateInfo> devices)
        {
            if (selectValue == null || devices == null)
            { return null; }
            if (devices?.FirstOrDefault(x => x.Device.DeviceID == selectValue.ToString()) == null)
            {
                return null;
            }
            return selectValue;
        }

        /// <summary>
        /// Setting null before the ID makes the combo raise SelectionChanged even when the same
        /// device is chosen again. The flag marks that change as automatic for CBSelectionChanged.
        /// </summary>
        private void AutoSelect(ComboBox comb, object deviceID)
        {
            isAutoSelect = true;
            comb.SelectedValue = null;
            comb.SelectedValue = deviceID;
            isAutoSelect = false;
        }

        private void TSButton_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Reports the device's kind, model and OS version to analytics. The iOS branch tests for
        /// IDeviceContext but casts to DeviceContext, so any other IDeviceContext becomes null
        /// there and the null-conditional reads send null values. A device that is neither kind
        /// reports nothing.
        /// </summary>
        public void DeviceStartUploadGA(IDeviceContextBase deviceContextBase)
        {
            if(deviceContextBase is IDeviceContext) //ios
            {
                var deviceContext = deviceContextBase as DeviceContext;
                GAHelper.ReportGAAsyn("Device", "Device_AppleType", deviceContext?.Property?.DeviceClass);
                GAHelper.ReportGAAsyn("Device", "Device_AppleModel", deviceContext?.DeviceType);
                GAHelper.ReportGAAsyn("Device", "Device_AppleOSVersion", deviceContext?.Property?.ProductVersion);
            }
            else if(deviceContextBase is AndroidContext)//android
            {
                var deviceContext = deviceContextBase as AndroidContext;
                GAHelper.ReportGAAsyn("Device", "Device_AndroidBrand", deviceContext?.AndroidDeviceProperty?.DeviceManufacture.ToString());
                GAHelper.ReportGAAsyn("Device", "Device_AndroidModel", deviceContext?.NameWithType);
                GAHelper.ReportGAAsyn("Device", "Device_AndroidVersion", deviceContext?.AndroidDeviceProperty?.DeviceOSVersion);
            }
        }
        /// <summary>
        /// Starts true so that nothing is auto-selected before the view is loaded. SetSelectValue
        /// clears it once IsLoaded is true.
        /// </summary>
        private bool isFirstSelect = true;

        //等待驗證的deviceList
        protected Queue<string> waitCheckDeviceList = new Queue<string>();
        /// <summary>
        /// True while no worker task is draining waitCheckDeviceList. The first caller to find it
        /// true starts the worker, and the continuation sets it back when the queue is empty.
        /// </summary>
        protected bool isRunCheckDevice = true;
        /// <summary>
        /// Adds a device ID to the check queue, then starts the worker if none is running. A null
        /// ID is ignored, and an ID already waiting or being checked is skipped. This stops
        /// repeated selections or retries from checking the same device twice at once.
        /// </summary>
        private async Task CheckDeviceStatesAsync(string deviceID)
        {
            if(deviceID == null)
            {
                return;
            }
            lock (waitCheckDeviceList)
            {
                if (waitCheckDeviceList.Contains(deviceID))
                {
                    LogHelper.Info($"waitCheckDeviceList.Contains {waitCheckDeviceList.Contains(deviceID)}");
                    return;
                }
            }
            // The entry is marked Connecting on the calling thread before it is queued, so the
            // combo can show that a check is pending.
            var deviceState = _deviceStates?.Where(o => o.Device.DeviceID == deviceID)?.FirstOrDefault();
            if(deviceState != null)
            {
                deviceState.State = DeviceState.Connecting;
            }
            LogHelper.Info($"Enqueue waitCheckDeviceList {deviceID}");
            lock (waitCheckDeviceList)
            {
                waitCheckDeviceList.Enqueue(deviceID);
            }
            if (isRunCheckDevice)
            {
                isRunCheckDevice = false;
                // The worker processes one ID at a time, in arrival order, until HasPendingCheck
                // finds the queue empty. IDs enqueued while it runs are picked up by the same
                // loop.
                await Task.Run(() =>
                {
                    do
                    {
                        string _deviceid;
                        lock (waitCheckDeviceList)
                        {
                            // Peek rather than Dequeue keeps the ID in the queue during the check.
                            // While that device is being checked, a new request for it still sees
                            // Contains as true and is dropped.
                            _deviceid = waitCheckDeviceList.Peek();
                        }
                        var deviceStateInfo = _deviceStates?.Where(o => o.Device.DeviceID == _deviceid)?.FirstOrDefault();
                        // The device may have disappeared from _deviceStates since it was queued.
                        // Its ID is then just removed, and continue goes straight to the loop
                        // condition.
                        if (deviceStateInfo == null)
                        {
                            lock (waitCheckDeviceList)
                            {
                                waitCheckDeviceList.Dequeue();
                            }
                            continue;
                        }
                        if (deviceStateInfo.Device is IDeviceContext)
                        {
                            GAHelper.ReportGAAsyn("iOSConnect", "iOSConnect_Begin", "");
                        }
                        else
                        {
                            GAHelper.ReportGAAsyn("AndroidConnect", "AndroidConnect_Begin", "");
                        }
                        var _TrustConnectState = DeviceBaseViewHelper.IsTrustConnected(_deviceid, false);
                        DeviceStartUploadGA(deviceStateInfo.Device);
                        // A trusted connection gives Connected. Any other result gives
                        // EnableDebugMode, for iOS and Android devices alike.
                        deviceStateInfo.State = _TrustConnectState ? DeviceState.Connected : DeviceState.EnableDebugMode;
                        lock (waitCheckDeviceList)
                        {
                            waitCheckDeviceList.Dequeue();
                        }
                        if(_TrustConnectState)
                        {
                            if (deviceStateInfo.Device.IsIOSDevice)
                            {
                                GAHelper.ReportGAAsyn("iOSConnect", "iOSConnect_Success", "");
                            }
                            else
                            {
                                GAHelper.ReportGAAsyn("AndroidConnect", "AndroidConnect_Success", "");
                            }
                        }
                    } while (HasPendingCheck());
                })
                .ContinueWith((t) =>
                {
                    // Runs whether the worker finished normally or faulted, so a later selection
                    // can always start a new worker.
                    isRunCheckDevice = true;
                });
            }
        }


        /// <summary>
        /// A user selection always queues a check, even for a device already checked. An automatic
        /// selection queues one only when the device is still NotConnected, so a refresh does not
        /// re-check known devices. A selection cleared to null has no added item and is ignored.
        /// </summary>
        private void CBSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBox)
            {
                var addItem = e.AddedItems.Count > 0 ? e.AddedItems[0] as DeviceStateInfo : null;
                if (addItem != null)
                {
                    if(isAutoSelect)
                    {
                        if(addItem.State == DeviceState.NotConnected)
                        {
                            LogHelper.Info($"isAutoSelect CBSelectionChanged {addItem.State},{addItem.Device.DeviceID}");
                            CheckDeviceStatesAsync(addItem?.Device?.DeviceID);
                        }
                    }
                    else
                    {
                        LogHelper.Info($"CBSelectionChanged {addItem?.State},{addItem?.Device?.DeviceID}");
                        CheckDeviceStatesAsync(addItem?.Device?.DeviceID);
                    }
                }
            }
        }

        private void TSButton_link_Click(object sender, RoutedEventArgs e)
        {
            WinDialog.ShowDialog(new CtlGuidConnect(false), 736);
        }

        /// <summary>
        /// Ignored while a transfer is running. The selection check and the direction-specific
        /// start run inside AppViewHelper.TSButtonClicked.
        /// </summary>
        private void TSButton_StartTransfer_Click(object sender, RoutedEventArgs e)
        {
            if (_viewModel != null && _viewModel.ViewData.IsRunning)
            {
                return;
            }

            AppViewHelper.TSButtonClicked(btnStartTransfer,() => 
            {
                if (cb1.SelectedValue == null || cb2.SelectedValue == null)
                {
                    AppViewHelper.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("connect_two_deviceStates_at_least"));
                    return;
                }

                // _viewModel is cleared before either start path builds a new one. If the transfer
                // type is neither direction, it stays null.
                _viewModel = null;
                if (TransferViewHelperBase.S_TransferType == TransferType.TransferAndroidToiPhone)
                {
                    Transfer_AndroidToIOS();
                }
                else if (TransferViewHelperBase.S_TransferType == TransferType.TransferiPhoneToAndroid)
                {
                    Transfer_IOSToAndroid();
                }
            },300);

        }

        /// <summary>
        /// Source is cb1 (Android) and target is cb2 (iOS). If the app is not registered, a
        /// purchase dialog is shown, and the transfer stops only when the dialog reports
        /// IsMualClosed. Otherwise it continues to the device-limit check.
        /// </summary>
        private void Transfer_AndroidToIOS()
        {
            if (Weblog.Instance() == null || (Weblog.Instance() != null && !Weblog.Instance().IsRegsitered()))
            {
                GAHelper.ReportGAAsyn("Buy", "Buy_Tips", "AtoiOS");
                CltShowNotPurchasedView uc_not_purchase = new CltShowNotPurchasedView(ShowImport.AtoiOS);
                CltWinDialog.ShowDialog(uc_not_purchase, 512, 643, "", true, ResizeMode.NoResize, null, true, Visibility.Collapsed);
                if (uc_not_purchase.IsMualClosed)
                {
                    return;
                }
            }
            GAHelper.ReportGAAsyn("Transfer", "Transfer_ConnectClick", "");
            GAHelper.ReportGAAsyn("Transfer", "Transfer_Type", "AtoiOS");

            var sourceDevice = cb1.SelectedItem as DeviceStateInfo;
            var targetDevice = cb2.SelectedItem as DeviceStateInfo;

            _viewHelper = new AndroidToiPhoneDeviceViewHelper();
            _viewModel = new AndroidPhoneToiPhoneDeviceViewModel<TransferViewData>();

            var _deviceIDs = new string[] { sourceDevice.Device.DeviceID, targetDevice.Device.DeviceID };
            // The pair of IDs is checked against the registration device limit before anything
            // changes. If it is exceeded, the limit dialog is shown and the view is left as it is.
            if (RegisterHelper.IsExceedDeviceLimit(_deviceIDs))
            {
                RegisterHelper.ShowDeviceLimitDialog(_deviceIDs, CONST.PRODUCTNAME, AppViewHelper.GetLanguageInfo(), Application.Current.MainWindow);
                return;
            }
            if (_viewModel != null)
            {
                // From here the view binds to the transfer's ViewData instead of itself.
                this.DataContext = _viewModel.ViewData;
                LogHelper.WriteLog("Start Transfer Info:" +
                    $"DeviceID1={sourceDevice.Device.DeviceID}," +
                    $"DeviceID2={targetDevice.Device.DeviceID}," +
                    $"DeviceName1={sourceDevice.Device.NameWithType}," +
                    $"DeviceName2={targetDevice.Device.NameWithType}," +
                    $"Type={_viewModel.ViewData.TransferType }");
                // SetDevices and Init must run before CreateRunView, because the run view's helper
                // and view model read _viewModel and its ViewData.
                _viewModel.SetDevices(sourceDevice.Device, targetDevice.Device);
                _viewModel.Init();
                MainWindow.ChangeView(CreateRunView(), true);
                // The device IDs are recorded with the registration helper only after the run view
                // is shown. Blank IDs are skipped.
                if(!string.IsNullOrWhiteSpace(_viewModel.ViewData.DeviceID1))
                {
                    RegisterHelper.AddRegisterDevice(_viewModel.ViewData.DeviceID1);
                }
                if (!string.IsNullOrWhiteSpace(_viewModel.ViewData.DeviceID2))
                {
                    RegisterHelper.AddRegisterDevice(_viewModel.ViewData.DeviceID2);
                }
            }
            else
            {
                LogHelper.WriteErrorLog("Select device error!");
            }
        }

        /// <summary>
        /// Mirrors Transfer_AndroidToIOS with the roles swapped: the source comes from cb2 (iOS)
        /// and the target from cb1 (Android). The purchase prompt and analytics labels are the
        /// iOS-to-Android ones.
        /// </summary>
        private void Transfer_IOSToAndroid()
        {
            if (Weblog.Instance() == null || (Weblog.Instance() != null && !Weblog.Instance().IsRegsitered()))
            {
                GAHelper.ReportGAAsyn("Buy", "Buy_Tips", "iOStoA");
                CltShowNotPurchasedView uc_not_purchase = new CltShowNotPurchasedView(ShowImport.IOStoA);
                CltWinDialog.ShowDialog(uc_not_purchase, 512, 643, "", true, ResizeMode.NoResize, null, true, Visibility.Collapsed);
                if (uc_not_purchase.IsMualClosed)
                {
                    return;
                }
            }
            GAHelper.ReportGAAsyn("iOS to Android Transfer", "Transfer_ConnectClick_iOStoA", "");
            GAHelper.ReportGAAsyn("iOS to Android Transfer", "Transfer_Type", "iosToAndroid");

            var sourceDevice = cb2.SelectedItem as DeviceStateInfo;
            var targetDevice = cb1.SelectedItem as DeviceStateInfo;

            _viewHelper = new IPhoneToAndroidDeviceViewHelper();
            _viewModel = new IPhoneToAndroidPhoneDeviceViewModel<TransferViewData>();

            var _deviceIDs = new string[] { sourceDevice.Device.DeviceID, targetDevice.Device.DeviceID };
            if (RegisterHelper.IsExceedDeviceLimit(_deviceIDs))
            {
                RegisterHelper.ShowDeviceLimitDialog(_deviceIDs, CONST.PRODUCTNAME, AppViewHelper.GetLanguageInfo(),Application.Current.MainWindow);
                return;
            }
            if (_viewModel != null)
            {
                this.DataContext = _viewModel.ViewData;
                LogHelper.WriteLog("Start Transfer Info:" +
                    $"DeviceID1={sourceDevice.Device.DeviceID}," +
                    $"DeviceID2={targetDevice.Device.DeviceID}," +
                    $"DeviceName1={sourceDevice.Device.NameWithType}," +
                    $"DeviceName2={targetDevice.Device.NameWithType}," +
                    $"Type={_viewModel.ViewData.TransferType }");
                _viewModel.SetDevices(sourceDevice.Device, targetDevice.Device);
                _viewModel.Init();

                MainWindow.ChangeView(CreateRunView(), true);

                if (!string.IsNullOrWhiteSpace(_viewModel.ViewData.DeviceID1))
                {
                    RegisterHelper.AddRegisterDevice(_viewModel.ViewData.DeviceID1);
                }
                if (!string.IsNullOrWhiteSpace(_viewModel.ViewData.DeviceID2))
                {
                    RegisterHelper.AddRegisterDevice(_viewModel.ViewData.DeviceID2);
                }
            }
            else
            {
                LogHelper.WriteErrorLog("Select device error!");
            }
        }

        /// <summary>
        /// Both combos share CBSelectionChanged.
        /// </summary>
        private void Cb1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           CBSelectionChanged(sender, e);
        }

        private void Cb2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           CBSelectionChanged(sender, e);
        }

        private void KeywordTextBlock_OnKeywordClick(object sender, TS.MvvmLight.Common.Controls.KeywordRoutedEventArgs e)
        {
            CBSHelper.JumpUserDefineLink("4uKeyProductHome");
        }

        /// <summary>
        /// Sets each combo's grid column, alignment and label for the current direction. The source
        /// always goes in column 0, aligned right, and the destination in column 2, aligned left.
        /// For other transfer types the layout is left as it is.
        /// </summary>
        private void InitTransferType(string deviceid1,string deviceid2)
        {
            switch (TransferViewHelperBase.S_TransferType)
            {
                case TransferType.TransferAndroidToiPhone:
                    Grid.SetColumn(cb1, 0);
                    cb1.HorizontalAlignment = HorizontalAlignment.Right;
                    cb1.SetResourceReference(TS.ControlLib.Helpers.AttachedHelper.TextProperty, "source_devices");
                    Grid.SetColumn(cb2, 2);
                    cb2.HorizontalAlignment = HorizontalAlignment.Left;
                    cb2.SetResourceReference(TS.ControlLib.Helpers.AttachedHelper.TextProperty, "destination_devices");
                    break;
                case TransferType.TransferiPhoneToAndroid:
                    Grid.SetColumn(cb1, 2);
                    cb1.SetResourceReference(TS.ControlLib.Helpers.AttachedHelper.TextProperty, "destination_devices");
                    cb1.HorizontalAlignment = HorizontalAlignment.Left;
                    Grid.SetColumn(cb2, 0);
                    cb2.HorizontalAlignment = HorizontalAlignment.Right;
                    cb2.SetResourceReference(TS.ControlLib.Helpers.AttachedHelper.TextProperty, "source_devices");
                    break;
            }
        }
    }
}
