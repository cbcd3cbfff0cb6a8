/*
 * Lets the user choose data types on a source phone, scan them, and then move on to the transfer
 * view. The constructor binds the scan view model and view helper and listens for the SMS
 * checkbox. Loading and unloading add and remove a registration-result handler. The scan click
 * builds an ordered list of checked types. When S_TransferType is AndroidTocPhone it runs Find My
 * iPhone, encryption, iCloud and authorization checks on a background task before calling
 * ScanData; otherwise it scans at once. The transfer click picks a transfer view model by the
 * runtime type of the scan view model, fills TransferDataTypes and swaps the main window's view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Weblog = DllWrapper.Weblog;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewModels.Apps;
using ICareFone.ViewModel.ViewModels.Apps.PhoneToPhone;
using ICareFone.ViewModel.ViewModels.Apps.TransferPhone;
using ICareFone.ViewModel.ViewModels.Apps.TransferPhone.iPhoneToAndroid;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.Helpers.TransferHelper;
using iCareFone4SocialApp.ViewDataModels;
using iCareFone4SocialApp.Views.Dialogs;
using iCareFone4SocialApp.Views.Dialogs.PhoneTransfer;
using iCareFone4SocialApp.Views.Menu;
using TS.Common.Helper;
using TS.ControlLib.Enums;
using TS.ControlLib.Helpers;
using TS.Foundation.Data;
using TS.Foundation.Data.Device;
using TS.Foundation.Data.iCloud;
using TS.MvvmLight.Common;
using TS.MvvmLight.Common.Controls;

namespace iCareFone4SocialApp.Views.TransferPhone.AndroidToiPhone
{
    /// <summary>
    ///     PhoneToPhoneScanSouceDeviceDataView.xaml 的交互逻辑
    /// </summary>
    public partial class PhoneToPhoneScanSouceDeviceDataView : RunningViewBase
    {
        /// <summary>
        /// Scan view model. Its runtime type, AndroidPhoneToiPhoneScanDataViewModel or
        /// IPhoneToAndroidPhoneScanDataViewModel, decides which branch the transfer click and the
        /// SMS handler take; if it is neither, those handlers do nothing type-specific.
        /// </summary>
        private PhoneScanDataViewModelBase<TransferViewData> _vm;
        /// <summary>
        /// Helper for the trust, authorization and SMS dialogs on this view. The transfer click
        /// builds a separate TransferViewHelperBase for the next view, but the iPhone branch still
        /// binds its password actions to this one.
        /// </summary>
        private TransferViewHelperBase _viewHelper;

        public PhoneToPhoneScanSouceDeviceDataView(PhoneScanDataViewModelBase<TransferViewData> vm, TransferViewHelperBase viewHelper)
            : base(vm, viewHelper)
        {
            InitializeComponent();
            _vm = vm;
            DataContext = _vm;
            // Init runs before the SMS handler is attached, and _viewHelper is assigned only after
            // it.
            _vm.Init();
            _viewData.SmsIsCheckedEvent +=  Viewdata_SmsIsCheckedEvent;
            _viewHelper = viewHelper;

        }

        protected override void OnviewUnloaded()
        {
            base.OnviewUnloaded();
            // Pairs with the subscription in OnViewLoad. The object returned by Instance() holds a
            // delegate to this view, so without this it would keep the view alive and keep
            // invoking its handler after it is gone.
            Weblog.WindowsProxyWebkit.Instance().CheckRegisterValidEvent -= PhoneToPhoneScanSouceDeviceDataView_CheckRegisterValidEvent;
        }


        /// <summary>
        /// Adds nothing to the base behaviour.
        /// </summary>
        protected override void GoBack()
        {
            base.GoBack();
        }

        /// <summary>
        /// Middle-operation changes are handled entirely by the view helper.
        /// </summary>
        protected override void OnOperateMiddleChanged(object ss)
        {
            _viewHelper.OperateMiddleChanged(ss);
        }

        protected override void OnViewLoad()
        {
            base.OnViewLoad();
            MainWindow.CurrentMain.ChangeTitle("");
            // Reports the page view to GA under a category that depends on S_TransferType; any
            // other transfer type reports nothing.
            if (TransferViewHelperBase.S_TransferType == TransferType.AndroidTocPhone)
            {
                GAHelper.ReportGAAsyn("iOS to Android Transfer", "Transfer_iOStoASelect", "");
            }
            else if (TransferViewHelperBase.S_TransferType == TransferType.CPhoneToAndroid)
            {
                GAHelper.ReportGAAsyn("Transfer", "Transfer_AtoiOSSelect", "");
            }
            // Clears the close hook so no confirmation is asked until a scan starts;
            // BtnScanData_Click installs MainWindowClosingTip.
            MainWindow.CurrentMain.FuncManualCloseResult = null;
            Weblog.WindowsProxyWebkit.Instance().CheckRegisterValidEvent += PhoneToPhoneScanSouceDeviceDataView_CheckRegisterValidEvent;
        }

        /// <summary>
        /// 处理检查临时哦注册结果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="state"></param>
        private void PhoneToPhoneScanSouceDeviceDataView_CheckRegisterValidEvent(object sender, DllWrapper.Register.RegisterResult state)
        {
            // Only Success acts; it re-enables selection and select-all and resets
            // ScanRunnedResult to 0. Every other result leaves the view as it is.
            if (state == DllWrapper.Register.RegisterResult.Success)
            {
                _viewData.SetEnable(true);
                _viewData.IsEnabledSelectAll = true;
                _viewData.ScanRunnedResult = 0;
            }

        }

        protected override void OnViewUpdateUI()
        {
            // Re-applies localized scan texts after a UI language change.
            _viewData.ScanUILanguageChanged();
        }

        /// <summary>
        /// 传输
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnTransferandroidToiPhone_Click(object sender, RoutedEventArgs e)
        {
            // The click body runs through AppViewHelper.TSButtonClicked with this button and 300.
            AppViewHelper.TSButtonClicked(btnTransferandroidToiPhone, () =>
            {
                string transferType = "";
                // Maps ScanRunnedResult to a GA label: 4 gives "SacnSuc", 1 gives "DataWrong", any
                // other value leaves it empty. Only the android branch sends this label; the
                // iPhone branch reports "".
                if (_viewData.ScanRunnedResult==4)
                {
                    transferType = "SacnSuc";
                }
                else if (_viewData.ScanRunnedResult ==1)
                {
                    transferType = "DataWrong";
                }
    
                PhoneTransferDataViewModelBase<TransferViewData> transferVm = null;
                var transferViewHelper = new TransferViewHelperBase();
                // The as-cast yields null for the other view model type, which falls through to
                // the iPhone check.
                var vm = _vm as AndroidPhoneToiPhoneScanDataViewModel<TransferViewData>;
                if (vm != null)//android to iphone
                {
                    GAHelper.ReportGAAsyn("Transfer", "Transfer_AtoiOSSelect_TransferClick", transferType);
                    var transferVm1 = new AndroidPhoneToiPhoneTransferDataViewModel<TransferViewData>();
                    transferVm1.SetGAAction(GAHelper.ReportGAAsyn);
                    transferVm1.SetViewData(_vm.ViewData);
                    transferViewHelper.ViewModel = transferVm1;
                    // Each selected entry becomes a TransferDatasTypeItem of its key and
                    // TotalCount, appended to the shared ViewData's TransferDataTypes.
                    var transferDatas = vm.GetSelectedDatasa();
                    foreach (var t in transferDatas)
                    {
                        _vm.ViewData.TransferDataTypes.Add(new TransferDatasTypeItem(t.Key,t.Value.TotalCount));
                    }
                    // This branch shows the trust dialog for DeviceContext2, the iPhone branch for
                    // DeviceContext1. The as-cast gives null if the context is not a
                    // DeviceContext.
                    var devideContext = _vm.ViewData.DeviceContext2 as DeviceContext;
                    // The show and close trust callbacks are bound to the new transferViewHelper,
                    // so the next view owns these dialogs.
                    transferVm1.SetTransferDataAsync(transferDatas, () => transferViewHelper.ShowTrustDialogBox(devideContext), transferViewHelper.CloseTrustDialog);
                    transferVm = transferVm1;
                }
                else
                {
                    var vm1 = _vm as IPhoneToAndroidPhoneScanDataViewModel<TransferViewData>;
                    if (vm1 != null)//iphone to android
                    {
                        GAHelper.ReportGAAsyn("iOS to Android Transfer", "Transfer_iOStoASelect_TransferClick", "");
                        var transferVm1 = new IPhoneToAndroidTransferDataViewModel<TransferViewData>();
                        transferVm1.SetViewData(_vm.ViewData);
                        var devideContext = _vm.ViewData.DeviceContext1 as DeviceContext;
                        // SetUIAction returns an object that allows chaining, registering the
                        // "showDevicePassword" and "closeDevicePassword" actions against this
                        // view's _viewHelper.
                        transferVm1.SetUIAction("showDevicePassword", () => _viewHelper.ShowTrustDialogBox(devideContext)).SetUIAction("closeDevicePassword", _viewHelper.CloseTrustDialog);
                        transferViewHelper.ViewModel = transferVm1;
                        foreach (var t in vm1.QueryDatas)
                        {
                            _vm.ViewData.TransferDataTypes.Add(new TransferDatasTypeItem(t.Key, t.Value.TotalCount));
                        }
                        // Hands over the data queried by the scan and the scan cache folder, so
                        // the transfer works from what this view already scanned.
                        transferVm1.SetTransferDataAsync(vm1.QueryDatas);
                        transferVm1.SetCacheFolder(vm1.ScanCacheFolder);
                        transferVm = transferVm1;
                    }

                }
                // If _vm matched neither type, transferVm is still null here and is passed to the
                // new view as both model and DataContext.
                MainWindow.ChangeView(new PhoneToPhoneTransferToTargetDeviceView(transferVm, transferViewHelper) { DataContext = transferVm }, true);
            }, 300);
        }
        protected override void OnViewShowResult(int iresult, RunInfo arg2)
        {
            base.OnViewShowResult(iresult, arg2);
        }
        /// <summary>
        /// 扫描数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnScanData_Click(object sender, RoutedEventArgs e)
        {
            LogHelper.Info("scan source device data start");
            // Installs the close hook so that closing the window during a scan asks first.
            MainWindow.CurrentMain.FuncManualCloseResult = MainWindowClosingTip;
            // Checked types sorted by TransferIndex. For example, checked items with indexes 3 and
            // 1 give the list [index 1 type, index 3 type].
            var selectdatatypes = _viewData.DataTypes.Where(o => o.IsChecked).OrderBy(o => o.TransferIndex).Select(o => o.SourceDeviceType).ToList();
            if (TransferViewHelperBase.S_TransferType == TransferType.AndroidTocPhone)
            {
                GAHelper.ReportGAAsyn("iOS to Android Transfer", "Transfer_iOStoASelect_ScanClick", "");
                // CurrentDeviceID comes from DeviceID1 and is used by every check below.
                SetCurrentDeviceid(_viewData.DeviceID1);
                if (selectdatatypes.Contains(SourceDeviceType.IntelligentTransferFileMedia))
                {
                    // A false result aborts the click before any scan or iCloud check.
                    if (!IOSDeviceViewHelper.CheckClosedFindMyIphone(CurrentDeviceID))//close find my iphone
                    {
                        LogHelper.Info("Not close find my iphone.");
                        return;
                    }
                    // CheckDeviceEncrypted can uncheck IntelligentTransferFileMedia when the
                    // device stays encrypted, so the list is rebuilt afterwards.
                    CheckDeviceEncrypted(CurrentDeviceID);
                    selectdatatypes = _viewData.DataTypes.Where(o => o.IsChecked).OrderBy(o => o.TransferIndex).Select(o => o.SourceDeviceType).ToList();
                }
                // PhotoLibrary needs the Photo check and FileDocument the Drive check. With
                // neither selected, CheckClosediCloud receives an empty array.
                var icloudcheck = new List<iCloudType>();
                if (selectdatatypes.Contains(SourceDeviceType.IntelligentTransferPhotoLibrary))
                {
                    icloudcheck.Add(iCloudType.Photo);
                }
                if (selectdatatypes.Contains(SourceDeviceType.IntelligentTransferFileDocument))
                {
                    icloudcheck.Add(iCloudType.Drive);
                }
                if (!IOSDeviceViewHelper.CheckClosediCloud(CurrentDeviceID, icloudcheck.ToArray())) return;
                // If _vm is not the iPhone view model, this branch returns without scanning.
                var vm = _vm as IPhoneToAndroidPhoneScanDataViewModel<TransferViewData>;
                if (vm != null)  //iphone to android
                {
                    // Runs on a background task so the blocking authorization calls and dialogs
                    // are not made from the click handler itself.
                    Task.Run(() =>
                        {
                            bool isPermissions = false;
                            // A selection of exactly [IntelligentTransferFileMedia] needs no
                            // authorization and goes straight to ScanData. Media plus any other
                            // type still requests it.
                            if (selectdatatypes.Count == 1 && selectdatatypes[0] == SourceDeviceType.IntelligentTransferFileMedia)
                                isPermissions = true;
                            else
                            {
                                // The first SmsVerificationCodes request runs inside a modal
                                // waiting view on the UI thread, and the closure writes its result
                                // into isPermissions.
                                DispatcherHelper.OnUIThread(() =>
                                {
                                    CltWinDialog.ShowDialog(new QuiteWaittingView(() =>
                                    {
                                        isPermissions = vm.RequestAuth(false, AuthJsonType.SmsVerificationCodes, new List<int> { 1, 2, 3 });
                                    }), 210, 210, "", false, ResizeMode.NoResize, null, true, Visibility.Collapsed);
                                });

                                // On refusal, Parallel.Invoke runs the dialog action and the
                                // ICloudPwd request concurrently and returns only when both
                                // finish.
                                if (!isPermissions)
                                    Parallel.Invoke(() =>//显示授权框
                                        {
                                            // Once ShowOthersAuthDiag returns, auth is cancelled
                                            // in a waiting view if DeviceContext2 is still set.
                                            _viewHelper.ShowOthersAuthDiag(_viewData.DeviceName2, true);

                                            DispatcherHelper.OnUIThread(() =>
                                                {
                                                    if (_viewData.DeviceContext2 != null)
                                                    {
                                                        CltWinDialog.ShowDialog(new QuiteWaittingView(() => vm.CancelAuth()), 210, 210, "", false, ResizeMode.NoResize, null, true, Visibility.Collapsed);
                                                    }
                                                });

                                        },
                                        () =>
                                        {
                                            // When DeviceContext2 is null no second request is
                                            // made, isPermissions stays false, and no scan
                                            // follows.
                                            if (_viewData.DeviceContext2 != null)
                                            {
                                                isPermissions = vm.RequestAuth(false, AuthJsonType.ICloudPwd, new List<int> { 1, 2, 3 });
                                                GAHelper.ReportGAAsyn("iOS to Android Transfer", "Transfer_iOStoASelect_Authorize", "");
                                                if (isPermissions)//授权成功关闭授权框
                                                {
                                                    _viewHelper.CloseOthersAuthDiag();
                                                }
                                            }
                                        });
                            }
                            // Scanning starts only with permission, whether from the media-only
                            // shortcut or from either request.
                            if (isPermissions)
                            {
                                _vm.ScanData(selectdatatypes);
                            }
                        });
                }
            }
            else
            {
                // This branch skips the device and authorization checks and scans the ordered list
                // directly.
                GAHelper.ReportGAAsyn("Transfer", "Transfer_AtoiOSSelect_ScanClick", "");
                _vm.ScanData(selectdatatypes);
            }
        }

        protected override void OnViewDeviceDisconnected(IDeviceContextBase deviceContext)
        {
            // All three dialogs are closed before the view model handles the disconnect, shown in
            // a waiting view.
            _viewHelper.CloseOthersAuthDiag();
            this._viewHelper.CloseTrustDialog();
            this._viewHelper.CloseSMSAuthDiag();
            CltWinDialog.ShowDialog(new QuiteWaittingView(() => _vm.DeviceDisconnected(deviceContext)), 210, 210, "", false, ResizeMode.NoResize, null, true, Visibility.Collapsed);
        }

        public override void ClosedReportGA()
        {
            // Close events use the same category split as loading.
            if (TransferViewHelperBase.S_TransferType == TransferType.AndroidTocPhone)
            {
                GAHelper.ReportGAAsyn("iOS to Android Transfer", "Transfer_iOStoASelect_Close", "");
            }
            else if (TransferViewHelperBase.S_TransferType == TransferType.CPhoneToAndroid)
            {
                GAHelper.ReportGAAsyn("Transfer", "Transfer_AtoiOSSelect_Close", "");
            }
        }
        public override void OnClickMainWindowGoBackButton(ExecutedRoutedEventArgs obj)
        {
            // Confirmation is asked only while scanning. LEFT is the "yes" button; any other
            // answer keeps the user on this view.
            if (_vm.IsScanningData)
            {
                var result = CltMessageBox.ShowTwoButtonMessageBox(AppViewHelper.GetAppResourceStr("running_now_sure_cancel"), AppViewHelper.GetAppResourceStr("yes_button"), AppViewHelper.GetAppResourceStr("no_button"), EnumMessageImage.WIN8_WARNING);
                if (EnumMessageButton.LEFT != result)
                    return;
            }
            if (TransferViewHelperBase.S_TransferType == TransferType.AndroidTocPhone)
            {
                GAHelper.ReportGAAsyn("iOS to Android Transfer", "Transfer_iOStoASelect_Back", "");
            }
            else if (TransferViewHelperBase.S_TransferType == TransferType.CPhoneToAndroid)
            {
                GAHelper.ReportGAAsyn("Transfer", "Transfer_AtoiOSSelect_Back", "");
            }
            // Stop runs in a waiting view even when no scan is active. The select-device view is
            // then rebuilt with both device IDs.
            CltWinDialog.ShowDialog(new QuiteWaittingView(() => _vm.Stop()), 210, 210, "", false, ResizeMode.NoResize, null, true, Visibility.Collapsed);
            MainWindow.ChangeView(new PhoneToPhoneSelectDeviceView(_viewData.DeviceID1, _viewData.DeviceID2), true);
        }

        /// <summary>
        /// Reports CheckPwd as "1" if encrypted and "0" if not. If encrypted, it shows the
        /// CtlIOSDecrypt dialog, whose callback reports RemovePwd, and checks encryption again
        /// after the dialog.
        /// </summary>
        private void CheckDeviceEncrypted(string iosdevice)
        {
            if (DeviceHelper.IsIOSDeviceEncrypted(iosdevice))
            {
                if (TransferViewHelperBase.S_TransferType == TransferType.AndroidTocPhone)
                {
                    GAHelper.ReportGAAsyn("iOS to Android Transfer", "Transfer_iOStoASelect_CheckPwd", "1");
                }

                else if (TransferViewHelperBase.S_TransferType == TransferType.CPhoneToAndroid)
                {
                    GAHelper.ReportGAAsyn("Transfer", "Transfer_AtoiOSSelect_CheckPwd", "1");
                }

                DispatcherHelper.OnUIThread(() =>
                {
                    CltWinDialog.ShowDialog(new CtlIOSDecrypt(iosdevice, () =>
                    {
                        if (TransferViewHelperBase.S_TransferType == TransferType.AndroidTocPhone)
                        {
                            GAHelper.ReportGAAsyn("iOS to Android Transfer", "Transfer_iOStoASelect_RemovePwd", "");
                        }

                        else if (TransferViewHelperBase.S_TransferType == TransferType.CPhoneToAndroid)
                        {
                            GAHelper.ReportGAAsyn("Transfer", "Transfer_AtoiOSSelect_RemovePwd", "");
                        }
                    }), 540, 240, "", false, ResizeMode.NoResize, null, true, Visibility.Collapsed);
                    // RemovePwdResult is reported only for AndroidTocPhone.
                    if (!DeviceHelper.IsIOSDeviceEncrypted(iosdevice))
                    {
                        if (TransferViewHelperBase.S_TransferType == TransferType.AndroidTocPhone)
                        {
                            GAHelper.ReportGAAsyn("iOS to Android Transfer", "Transfer_iOStoASelect_RemovePwdResult", "Success");
                        }
                    }
                    else
                    {
                        // While the device stays encrypted, media is unchecked, which the scan
                        // click picks up when it rebuilds its list.
                        _vm.ViewData.SetDataTypeSelected(SourceDeviceType.IntelligentTransferFileMedia, false);
                        if (TransferViewHelperBase.S_TransferType == TransferType.AndroidTocPhone)
                        {
                            GAHelper.ReportGAAsyn("iOS to Android Transfer", "Transfer_iOStoASelect_RemovePwdResult", "Refuse");
                        }
                    }
                });
            }
            else
            {
                if (TransferViewHelperBase.S_TransferType == TransferType.AndroidTocPhone)
                {
                    GAHelper.ReportGAAsyn("iOS to Android Transfer", "Transfer_iOStoASelect_CheckPwd", "0");
                }
                else if (TransferViewHelperBase.S_TransferType == TransferType.CPhoneToAndroid)
                {
                    GAHelper.ReportGAAsyn("Transfer", "Transfer_AtoiOSSelect_CheckPwd", "0");
                }
            }
        }

        /// <summary>
        /// Unchecking the SMS box does nothing. Checking it runs authorization and the encryption
        /// check for the iOS device.
        /// </summary>
        private void Viewdata_SmsIsCheckedEvent(bool obj)
        {
            if (!obj) return;
            var iosDeviceID = string.Empty;
            var vm = _vm as AndroidPhoneToiPhoneScanDataViewModel<TransferViewData>;
            if (vm != null)//android to iphone
            {
                // In the android branch the iOS device is DeviceID2; SMS auth is checked before
                // encryption.
                iosDeviceID = _vm.ViewData.DeviceID2;
                vm.CheckSMSAuth();
                CheckDeviceEncrypted(iosDeviceID);
            }
            else
            {
                var vm2 = _vm as IPhoneToAndroidPhoneScanDataViewModel<TransferViewData>;
                if (vm2 != null)  //iphone to android
                {
                    // In the iPhone branch the iOS device is DeviceID1, and the rest runs on a
                    // background task.
                    iosDeviceID = _vm.ViewData.DeviceID1;
                    Task.Run(() =>
                        {
                            // Unlike the scan path, these requests pass true and no list of ints.
                            var isAuth = vm2.RequestAuth(true, AuthJsonType.SmsVerificationCodes);

                            // The fallback runs only if the SMS request failed and a second device
                            // context exists; otherwise control goes straight to the encryption
                            // check.
                            if (!isAuth && _vm.ViewData.DeviceContext2 != null)
                            {
                                // This inner task is not awaited, so the SMS dialog is shown while
                                // the ICloudPwd request below runs on the outer task. It reads the
                                // shared isAuth variable, which that request may already have set.
                                Task.Run(() =>//显示授权框
                                {
                                    GAHelper.ReportGAAsyn("iOS to Android Transfer", "Transfer_iOStoASelect_SMS", "");
                                    _viewHelper.ShowSMSAuthDiag(_vm.ViewData.DeviceName2, true);
                                    if (_viewHelper.ViewData.DeviceContext2 != null && !isAuth)
                                    {
                                        DispatcherHelper.OnUIThread(() =>
                                        {
                                            CltWinDialog.ShowDialog(new QuiteWaittingView(() =>
                                            {
                                                vm2.CancelAuth();
                                                // Cancelling also unchecks media.
                                                _vm.ViewData.SetDataTypeSelected(SourceDeviceType.IntelligentTransferFileMedia, false);
                                            }), 210, 210, "", false, ResizeMode.NoResize, null, true, Visibility.Collapsed);
                                        });
                                    }
                                });

                                isAuth = vm2.RequestAuth(true, AuthJsonType.ICloudPwd);
                                // On failure it reports SMSFail and returns, so the encryption
                                // check is skipped.
                                if (!isAuth)
                                {
                                    GAHelper.ReportGAAsyn("iOS to Android Transfer", "Transfer_iOStoASelect_SMSFail", "");
                                    return;
                                }
                                _viewHelper.CloseSMSAuthDiag();
                            }
                            // Runs on the background task; the decrypt dialog itself is marshalled
                            // to the UI thread inside CheckDeviceEncrypted.
                            this.CheckDeviceEncrypted(iosDeviceID);
                        });

                }
            }
        }

        /// <summary>
        /// Asked before the main window closes: during a scan only after the user agrees, and the
        /// scan is stopped first.
        /// </summary>
        private bool MainWindowClosingTip()
        {
            if (!_vm.IsScanningData)
            {
                return true;
            }
            var result = CltMessageBox.ShowTwoButtonMessageBox(AppViewHelper.GetAppResourceStr("running_now_sure_cancel"), AppViewHelper.GetAppResourceStr("yes_button"), AppViewHelper.GetAppResourceStr("no_button"), EnumMessageImage.WIN8_WARNING);
            if (EnumMessageButton.LEFT != result)
            {
                return false;
            }
            // Stop is called directly on the calling thread, unlike the back button, which wraps
            // it in a waiting view.
            _vm.Stop();
            return true;
        }

        private void BtnReScan_Click(object sender, RoutedEventArgs e)
        {
            // Rescanning is handled entirely by the view model.
            _vm.ReScan();
        }

        private void KeywordTextBlock_OnKeywordClick(object sender, KeywordRoutedEventArgs e)
        {
            // Clicking the keyword opens FeedbackView in a 570 by 530 dialog.
            CltWinDialog.ShowDialog(new FeedbackView(), 570, 530, "", true, ResizeMode.NoResize, null, true, Visibility.Collapsed);
        }
    }
}
