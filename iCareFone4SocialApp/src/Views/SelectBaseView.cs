/*
 * Drives the device-selection step before a transfer, backup or restore: it checks the chosen
 * devices, shows the needed warnings and reports analytics. OnViewLoad starts the device listener
 * and takes the shared device list, and disconnect or state-change events re-run the
 * RefreshDevices hook on the UI thread. OnViewStartOperate handles each pre-flight check and
 * vetoes the flow by setting arg2.ReturnObj to false. A connect check started with the view data
 * resets the source and target results, per-device checks fill them in, and the matching end event
 * sends them in one report. OnViewShowResult then opens the run view on 0 or shows a message for
 * the code.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.Helpers.TransferHelper;
using iCareFone4SocialApp.ViewDataModels;
using iCareFone4SocialApp.Views.Dialogs;
using log4net;
using TS.Common.Helper;
using TS.ControlLib.Helpers;
using TS.Foundation.Data.Device;
using TS.Foundation.Data.AndroidDevice;
using iCareFone4SocialApp.Views.Transfer;
using iCareFone4SocialApp.Views.Backup;
using ICareFone.ViewModel.ViewModels.Apps;
using ICareFone.ViewModel;
using ICareFone.ViewModel.IViewDataModels;
using iCareFone4SocialApp.Views.Restore;
using TS.ControlLib.Dialogs;
using TS.ControlLib.Enums;
using System.Windows.Controls;
using ICareFone.ViewModel.Data;
using TS.Foundation.Data;
using TS.Foundation;
using CommonRegister.Helpers;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.Enums;

namespace iCareFone4SocialApp.Views
{
    /// <summary>
    /// Subclasses supply the view model and helper and override RefreshDevices, NoInstall and
    /// CreateRunView; this class holds the shared check, messaging and reporting logic.
    /// </summary>
    public class SelectBaseView : ViewsBase
    {
        /// <summary>
        /// Only results whose RunInfo.Obj or ParaObj is this view model's ViewData count as this
        /// view's own flow; other results are ignored or treated as per-device checks.
        /// </summary>
        protected AppBaseViewModel<TransferViewData> _viewModel;
        /// <summary>
        /// Handed to the run view in CreateRunView; it is cast there with "as", so a helper of
        /// another type reaches the run view as null.
        /// </summary>
        protected ViewHelperBase _viewHelper;
        /// <summary>
        /// Taken by reference from the startup view model's items in OnViewLoad, so it reflects
        /// whatever that list holds when RefreshDevices reads it.
        /// </summary>
        protected IList<IDeviceContextBase> _devices;

        /// <summary>
        /// Runs the base load first, then starts device listening before reading the device list,
        /// so that the first RefreshDevices sees the listener's list.
        /// </summary>
        protected override void OnViewLoad()
        {
            base.OnViewLoad();
            // Any failure in starting the listener or refreshing is logged and swallowed, so the
            // view still loads, with whatever device state was set before the throw.
            try
            {
                _startupVM.StartADBServerAndListenConnect();
                _devices = _startupVM.ViewData.Items;
                RefreshDevices();
            }
            catch (Exception ex)
            {
                LogHelper.Error("SelectBaseView Exception", ex);
            }
        }

        private void CheckIsInstallWhatsApp()
        {
        }

        /// <summary>
        /// Empty in the base class; subclasses override it to rebuild their device display. Both
        /// device events below call it on the UI thread.
        /// </summary>
        protected virtual void RefreshDevices()
        {
        }

        /// <summary>
        /// Device events can arrive off the UI thread, so the refresh is marshalled to it.
        /// </summary>
        protected override void OnViewDeviceDisconnected(IDeviceContextBase deviceContext)
        {
            DispatcherHelper.OnUIThread(() =>
            {
                RefreshDevices();
            });
        }

        /// <summary>
        /// After queueing the refresh, sends analytics about the device. It tries the iOS context
        /// first and falls back to Android, so a device ID that resolves to neither sends nothing.
        /// </summary>
        protected override void OnViewDeviceStateChanged(IDeviceContextBase obj)
        {
            DispatcherHelper.OnUIThread(() =>
            {
                RefreshDevices();
            });

            IDeviceContext ios = DeviceHelper.GetIOSDeviceContext(obj.DeviceID);
            if (ios != null)
            {
                GAHelper.ReportGA(GAHelper.BP101001, ios.Property.DeviceClass);
                GAHelper.ReportGA(GAHelper.BP101002, obj.DeviceType);
                GAHelper.ReportGA(GAHelper.BP101003, ios.Property.ProductVersion);
            }
            else
            {
                var android = DeviceHelper.GetAndroidContext(obj.DeviceID);
                if (android != null)
                {
                    GAHelper.ReportGA(GAHelper.BP101006, android.NameWithType);

                    // The Android property block can be null; then only the name event is sent and
                    // the PID/VID, manufacturer and OS events are skipped.
                    var android_p = android.AndroidDeviceProperty;
                    if (android_p != null)
                    {
                        // Sent as product ID and vendor ID joined by an underscore, e.g. PID
                        // "1234" and VID "ABCD" give "1234_ABCD".
                        GAHelper.ReportGA(GAHelper.BP101004, android_p.PID + "_" + android_p.VID);
                        GAHelper.ReportGA(GAHelper.BP101005, android_p.DeviceManufacture.ToString());
                        // A missing OS version is reported as the literal "Unknown" instead of a
                        // null value.
                        if (android_p.DeviceOSVersion == null)
                        {
                            GAHelper.ReportGA(GAHelper.BP101007, "Unknown");
                        }
                        else
                        {
                            GAHelper.ReportGA(GAHelper.BP101007, android_p.DeviceOSVersion);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Coloured name of the device last checked in CheckDeviceConnectWithDeviceID;
        /// OnViewShowResult and NoInstall put it into their messages, so those messages name
        /// whichever device was checked last, or nothing if no check has run.
        /// </summary>
        protected string currentCheckDeviceName = "";
        protected string _deviceID = "";

        /// <summary>
        /// Connect results for the source (DeviceID1) and target (DeviceID2) device. "Null" means
        /// not checked in this round; otherwise "Success_Null" or "Fail_&lt;code&gt;".
        /// ReportGADeviceConnect reads them.
        /// </summary>
        string _sourceConnectResult = "Null";
        string _targetConnectResult = "Null";

        /// <summary>
        /// Each pre-flight check reports its outcome through arg2.ReturnObj: a case sets it to
        /// false to stop the flow and otherwise leaves the incoming value unchanged. Cases not
        /// listed do nothing beyond the base call.
        /// </summary>
        protected override void OnViewStartOperate(EnumOperateType_Transfer arg1, VMArg<object, bool> arg2)
        {
            base.OnViewStartOperate(arg1, arg2);
            switch (arg1)
            {
                case EnumOperateType_Transfer.CheckDeviceConnectWithDeviceID:
                    // Receiving the view data itself marks the start of a new round of connect
                    // checks, so both results go back to "Null" before the per-device checks run.
                    if (arg2.ParaObj == _viewModel?.ViewData)
                    {
                        _sourceConnectResult = "Null";
                        _targetConnectResult = "Null";
                    }
                    else if (arg2.ParaObj is String deviceID)
                    {
                        // The name is looked up and then wrapped by GetColorText, so the stored
                        // value is the coloured markup used in later messages, not the raw name.
                        currentCheckDeviceName = DeviceHelper.GetDeviceName(deviceID);
                        currentCheckDeviceName = currentCheckDeviceName.GetColorText("#06CFC8");
                         _deviceID = deviceID;

                        LogHelper.WriteLog($"Current Check DeviceInfo:DeviceID={deviceID},DeviceName={currentCheckDeviceName}");
                        // Stays 0 unless a case below sets it. The trust check's out parameter
                        // overwrites it, so after that call it holds whatever that check returned.
                        int errorCode = 0;
                        //先看看设备是不是连接状态
                        var deviceContext = DeviceHelper.GetDeviceContext(deviceID);
                        if (deviceContext == null)
                        {
                            errorCode = 20;//设备已断开
                            AppViewHelper.ShowOneButtonMessageBox(string.Format(AppViewHelper.GetAppResourceStr("device_disconnected"), currentCheckDeviceName));
                            arg2.ReturnObj = false;
                        }
                        else
                        {
                            // Counts the connect attempt by platform; after the trust check
                            // succeeds, a matching success event is sent below.
                            if (deviceContext is IAndroidContext)
                            {
                                GAHelper.ReportFuncTypeGA(GAHelper.BP104004);
                            }
                            else
                            {
                                GAHelper.ReportFuncTypeGA(GAHelper.BP104006);
                            }

                            // Only for the source device and only when it is an iOS context:
                            // IOSFirstTrust becomes true when the device does not yet trust this
                            // computer.
                            if (deviceID == _viewModel.ViewData.DeviceID1 && deviceContext is IDeviceContext d)
                            {
                                // 换备份源时刷新iOS的信任状态
                                _viewModel.ViewData.IOSFirstTrust = !d.IsTrust;
                            }
                            //是否信任链接
                            if (!DeviceBaseViewHelper.IsTrustConnected(deviceID, false, out errorCode))
                            {
                                // An untrusted connection vetoes the flow; the success event is
                                // sent only on the else branches.
                                arg2.ReturnObj = false;
                            }
                            else if (deviceContext is IAndroidContext)
                            {
                                GAHelper.ReportFuncTypeGA(GAHelper.BP104005);
                            }
                            else
                            {
                                GAHelper.ReportFuncTypeGA(GAHelper.BP104007);
                            }
                        }
                        // Example: a disconnected device gives errorCode 20 and "Fail_20". A
                        // failed trust check with errorCode 0 gives "Fail_100020". If ReturnObj
                        // was never cleared, the result is "Success_Null".
                        var connect_result = arg2.ReturnObj ? "Success_Null" : "Fail_" + (errorCode == 0 ? 100020 : errorCode);
                        // A device ID equal to neither DeviceID1 nor DeviceID2 is checked but its
                        // result is not stored. If both IDs are equal, both slots receive the
                        // result.
                        if (deviceID == _viewModel.ViewData.DeviceID1)
                        {
                            _sourceConnectResult = connect_result;
                        }
                        if (deviceID == _viewModel.ViewData.DeviceID2)
                        {
                            _targetConnectResult = connect_result;
                        }
                    }
                    break;
                case EnumOperateType_Transfer.CheckDeviceIfNeedDecrypt:
                    // A null, empty or whitespace ID skips the whole check and leaves ReturnObj as
                    // it came.
                    if (arg2.ParaObj is string deviceId && !string.IsNullOrWhiteSpace(deviceId))
                    {
                        // An encrypted iOS device logs "PwdTrue" and opens the decrypt dialog on
                        // the UI thread; otherwise "PwdFalse" is logged.
                        if (DeviceHelper.IsIOSDeviceEncrypted(deviceId))
                        {
                            GAHelper.ReportTransferGA(_viewModel.ViewData.TransferType, GAHelper.BP104009, "PwdTrue");
                            DispatcherHelper.OnUIThread(() => {
                                WinDialog.ShowDialog(new CtlIOSDecrypt(deviceId), 560, "", true, ResizeMode.NoResize);
                            });
                        }
                        else
                        {
                            GAHelper.ReportTransferGA(_viewModel.ViewData.TransferType, GAHelper.BP104009, "PwdFalse");
                        }
                        // Connection and encryption are queried again here, after the dialog
                        // branch, so the flow goes on only for a device that is still connected
                        // and no longer reported as encrypted.
                        if (!DeviceHelper.IsDeviceConnect(deviceId) || DeviceHelper.IsIOSDeviceEncrypted(deviceId))
                        {
                            arg2.ReturnObj = false;
                        }
                    }
                    break;
                case EnumOperateType_Transfer.CheckGBWhatsApp:
                    {
                        // Loads the default overwrite warning and backup hint, then swaps them per
                        // transfer type below. The chosen templates take the coloured target
                        // device name as their {0} argument.
                        string overrwrittenTip = AppViewHelper.GetAppResourceStr("overwritten_tip");
                        string backupTip = AppViewHelper.GetAppResourceStr("back_up_your_WhatsApp_data_computer");//backup tip

                        var transferType = _viewModel.ViewData.TransferType;
                        switch (transferType)
                        {
                            case "WATransfer_AtoA":
                            case "WATransfer_AtoiOS":
                            case "Restore_WAAtoA":
                            case "Restore_WAAtoiOS":
                                // For these Android-source types, a GB variant removes "GB" from
                                // both texts; types not listed keep the default texts.
                                if (SocialAppsHelper.IsGBWhatsApp)
                                {
                                    overrwrittenTip = GBWhatsAppTipCover(overrwrittenTip);
                                    backupTip = GBWhatsAppTipCover(backupTip);
                                }
                                break;
                            case "WAMergeTransfer_AtoiOS":
                            case "WAMergeTransfer_iOStoA":
                                // Merge transfers use separate merge texts whatever the GB flag.
                                overrwrittenTip = AppViewHelper.GetAppResourceStr("merge_overwritten_tip");
                                backupTip = AppViewHelper.GetAppResourceStr("merge_back_up_your_WhatsApp_data_computer");//backup tip
                                break;
                        }

                        var name = _viewModel.ViewData.DeviceName2.GetColorText("#06CFC8");
                        var noteTxt = AppViewHelper.GetAppResourceStr("note").GetColorText("#06CFC8");

                        overrwrittenTip = string.Format(overrwrittenTip, name);
                        backupTip = string.Format(backupTip, name);
                        // The overwrite warning is shown only for Transfer and Restore; Backup and
                        // other function types skip straight to the LINE checks.
                        if (SocialAppsHelper.CurrentFunType is FunctionTypes.Transfer
                            || SocialAppsHelper.CurrentFunType is FunctionTypes.Restore)
                        {
                            EnumMessageButton messageButton;
                            // GB variants get one Continue button; other apps also get a Backup
                            // button. The note prefix and backup hint form the secondary text in
                            // both.
                            if (SocialAppsHelper.IsGBWhatsApp)
                            {
                                messageButton = TSMessageBox.ShowOneButtonMessageBox(overrwrittenTip, AppViewHelper.GetAppResourceStr("decrypt_continue_button"), "",
                                    noteTxt + AppViewHelper.GetSpaceString() + backupTip, null, null, "", null, EnumMessageImage.Warning);
                            }
                            else
                            {
                                messageButton = TSMessageBox.ShowTwoButtonMessageBox(overrwrittenTip,
                                    AppViewHelper.GetAppResourceStr("decrypt_continue_button"),//Yes
                                    AppViewHelper.GetAppResourceStr("backup_button"),//backup button
                                    EnumMessageImage.Error, null, noteTxt + AppViewHelper.GetSpaceString() + backupTip, null,
                                    "", "", null);
                            }
                            // Any result other than OK vetoes the flow, so closing the box counts
                            // as cancel.
                            if (messageButton != EnumMessageButton.Button_OK)
                            {
                                arg2.ReturnObj = false;
                            }
                            // Besides vetoing, a Button_SUPPORT result takes the user to the
                            // navigation view with the Backup section open.
                            if (messageButton == EnumMessageButton.Button_SUPPORT)
                            {
                                DispatcherHelper.OnUIThread(() =>
                                {
                                    MainWindow.CurrentMain.ChangeToNavigationView();
                                    MainWindow.CurrentNavigation.ChangeLeftNavigationBarContent(FunctionTypes.Backup);
                                });
                            }
                        }

                        // Each LINE step below runs only while ReturnObj is still true, so an
                        // earlier refusal skips the later prompts.
                        if (arg2.ReturnObj && SocialAppsHelper.IsLine &&
                            (SocialAppsHelper.CurrentFunType == FunctionTypes.Transfer ||
                             SocialAppsHelper.CurrentFunType == FunctionTypes.Backup))//line
                        {
                            switch (_viewModel.ViewData.TransferType)
                            {
                                case "WATransfer_AtoiOS":
                                case "WATransfer_AtoA":
                                case "WABackupAndroid":
                                    DispatcherHelper.OnUIThread(() =>
                                    {
                                        var lineTransmitProcessTips = new CtlLineTransmitProcessTips();
                                        WinDialog.ShowDialog(lineTransmitProcessTips, 810, "", true, ResizeMode.NoResize);
                                        // DialogResult is a nullable bool, so both an explicit
                                        // false and a dialog closed without a result veto the
                                        // flow.
                                        if (true != lineTransmitProcessTips.DialogResult)
                                        {
                                            arg2.ReturnObj = false;
                                        }
                                    });
                                    break;
                            }
                        }

                        if (arg2.ReturnObj && CONST.IsLINETransferApp &&
                            SocialAppsHelper.CurrentFunType == FunctionTypes.Transfer)//line
                        {
                            switch (_viewModel.ViewData.TransferType)
                            {
                                case "WATransfer_iOStoA":
                                case "WATransfer_iOStoiOS":
                                    // Shown for iOS-source LINE transfers; any button other than
                                    // OK vetoes.
                                    var dialog_result = TSMessageBox.ShowOneButtonMessageBox(string.Format(AppViewHelper.GetAppResourceStr("Please_make_sure_that_you_have_logged_in_to_LINE_A")),
                                        AppViewHelper.GetAppResourceStr("ok_button"), "", "", "", "", "", null, EnumMessageImage.Warning);
                                    if (dialog_result != EnumMessageButton.Button_OK)
                                    {
                                        arg2.ReturnObj = false;
                                    }
                                    break;
                            }
                        }

                        //line选择恢复时需要提示用户使用授权al账户
                        if (arg2.ReturnObj && CONST.IsLINETransferApp &&
                            SocialAppsHelper.CurrentFunType == FunctionTypes.Restore)//line
                        {
                            switch (_viewModel.ViewData.TransferType)
                            {
                                case "Restore_WAAtoA":
                                    DispatcherHelper.OnUIThread(() =>
                                    {
                                        var ctlLineAuthorizeGoogleTips = new CtlLineAuthorizeGoogleTips();
                                        WinDialog.ShowDialog(ctlLineAuthorizeGoogleTips, 810, "", true, ResizeMode.NoResize);
                                        // As above, the Google-authorisation tips must end with
                                        // DialogResult true, or the restore is stopped.
                                        if (true != ctlLineAuthorizeGoogleTips.DialogResult)
                                        {
                                            arg2.ReturnObj = false;
                                        }
                                    });
                                    break;
                            }
                        }
                    }
                    break;
                case EnumOperateType_Transfer.Restore_TargetSocialAppViewHasData:
                    // Asks for confirmation before restoring to the target; the GBAndroidWABA app
                    // type uses a different message with the same button.
                    string msgCheckTargetHasAppData = AppViewHelper.GetAppResourceStr("logged_in_WhatsApp_before_restoring");
                    string btnLoggedInTxt = AppViewHelper.GetAppResourceStr("logged_in_button");
                    if (ICareFone.ViewModel.Helpers.SocialAppsHelper.CurrentAppType == RestoreAppType.GBAndroidWABA)
                    {
                        msgCheckTargetHasAppData = AppViewHelper.GetAppResourceStr("there_is_at_least_one_message_in_the_application");
                    }
                    if (TSMessageBox.ShowOneButtonMessageBox(msgCheckTargetHasAppData, btnLoggedInTxt, "", "", "", "", "", null, EnumMessageImage.Warning) !=
                        EnumMessageButton.Button_OK)
                    {
                        arg2.ReturnObj = false;
                    }
                    else if (false == IOSDeviceViewHelper.CheckClosedFindMyIphone(_viewModel.ViewData.DeviceID2))
                    {
                        arg2.ReturnObj = false;
                    }
                    break;
                // 添加ios27的风险提示
                case EnumOperateType_Transfer.CheckiOS27Risk:
                    // The cancel action closes the tips through Cancel and returns true. ReturnObj
                    // becomes true only when the result is ContinueRestore, so any other outcome
                    // stops the restore.
                    DispatcherHelper.OnUIThread(() =>
                    {
                        var ios27RiskTips = new CtlIOS27RiskTips();
                        bool cancelAction() { ios27RiskTips.Cancel(); return true; }
                        WinDialog.ShowDialog(ios27RiskTips, 560, "", true, ResizeMode.NoResize, cancelAction);
                        arg2.ReturnObj = ios27RiskTips.Result == IOS27RiskDialogResult.ContinueRestore;
                    });
                    break;
            }
        }
        /// <summary>
        /// Sends one report per round of connect checks, called from OnViewProcessEnded when the
        /// round for this view data ends. Nothing is sent when the app has no core function type or
        /// neither device was checked.
        /// </summary>
        private void ReportGADeviceConnect()
        {
            var coreFuncType = SocialAppsHelper.GetAppCoreFuncName();
            if (coreFuncType == EnumCoreFuncNameType.NONE ||
                (_sourceConnectResult == "Null" && _targetConnectResult == "Null"))
            {
                return;
            }

            var vm = _viewModel.ViewData;
            var device1 = vm.DeviceContext1;
            var device2 = vm.DeviceContext2;

            //Device1 Brand_OS
            var name1 = "Null";
            // A device that was not checked keeps the name "Null" without a lookup; an empty or
            // "Unknown" lookup result is also turned into "Null".
            if (_sourceConnectResult != "Null")
            {
                name1 = DeviceBaseViewHelper.GetDeviceBrandAndSystem(vm.DeviceID1);
            }
            var name2 = "Null";
            if (_targetConnectResult != "Null")
            {
                name2 = DeviceBaseViewHelper.GetDeviceBrandAndSystem(vm.DeviceID2);
            }
            if (string.IsNullOrEmpty(name1) || name1 == "Unknown")
            {
                name1 = "Null";
            }
            if (string.IsNullOrEmpty(name2) || name2 == "Unknown")
            {
                name2 = "Null";
            }

            // Describes the flow direction. Example: Restore from an iOS backup to an Android
            // target gives "Restore_I2A". Backup depends only on device1; when a needed device or
            // backup is missing, the value stays "Null".
            string label4 = "Null";
            switch (SocialAppsHelper.CurrentFunType)
            {
                case FunctionTypes.Transfer:
                    string transferDirection = DeviceBaseViewHelper.GetTransferDirection(device1, device2);
                    if (!string.IsNullOrEmpty(transferDirection) && transferDirection != "Unknown")
                    {
                        label4 = "Transfer_" + transferDirection;
                    }
                    break;
                case FunctionTypes.Backup:
                    if (device1 != null)
                    {
                        label4 = device1.IsIOSDevice ? "Backup_iOS" : "Backup_Android";
                    }
                    break;
                case FunctionTypes.Restore:
                    if (SocialAppsHelper.CurrentSelectedBackup != null && device2 != null)
                    {
                        label4 = "Restore_" + (SocialAppsHelper.CurrentSelectedBackup.IsIOSBackup ? "I" : "A") + "2" + (device2.IsIOSDevice ? "I" : "A");
                    }
                    break;
            }

            // Label1 joins the two names, e.g. a checked source and an unchecked target give
            // "<brand_os>_to_Null".
            var dict = new Dictionary<string, string>
            {
                { "Label1",
                name1 + "_to_" + name2 },
                { "Label2", _sourceConnectResult},
                { "Label3", _targetConnectResult},
                { "Label4", label4 },
            };

            GAHelper.CoreFuncReportAsyn(EnumCategoryType.process_1,
                coreFuncType,
                EnumActionType.select_3,
                dict
                );
        }

        /// <summary>
        /// Removes every "GB" substring, e.g. "GBWhatsApp data" becomes "WhatsApp data"; any other
        /// "GB" in the text is removed too.
        /// </summary>
        private string GBWhatsAppTipCover(string str)
        {
            return str.Replace("GB", "");
        }

        /// <summary>
        /// Turns the run code into a result label: 0 keeps the success label and any other code
        /// becomes its decimal text, e.g. 7 gives "7".
        /// </summary>
        protected override void OnViewProcessEnded(EnumOperateType_Transfer arg1, RunInfo arg2)
        {
            int operationType = arg2.Code;
            string strResult = "Sucess";
            if (operationType != 0)
            {
                strResult = operationType.ToString();
            }

            switch (arg1)
            {
                case EnumOperateType_Transfer.CheckDeviceConnectWithDeviceID:
                    // Only the end of the whole-view connect round triggers the combined report;
                    // per-device ends do not.
                    if (arg2.Obj == _viewModel?.ViewData)
                    {
                        ReportGADeviceConnect();
                    }
                    break;
                case EnumOperateType_Transfer.CheckWhatsAppHasInstall:
                    {
                        // Code 0 maps to "Installed" and 100004 to "NotInstall". Any other code
                        // also goes to the plain GA event before the transfer-specific event that
                        // every code reaches.
                        if (operationType == 0)
                        {
                            strResult = "Installed";
                        }
                        else if (operationType == 100004)
                        {
                            strResult = "NotInstall";
                        }
                        else
                        {
                            GAHelper.ReportGA(GAHelper.BP104008, strResult);
                        }
                        GAHelper.ReportTransferGA(_viewModel.ViewData.TransferType, GAHelper.BP104008, strResult);
                    }
                    break;
                case EnumOperateType_Transfer.StartTransferProcess:
                    GAHelper.ReportGA(GAHelper.BP102001, strResult);
                    break;
            }
        }

        /// <summary>
        /// Handles only results for this view's data. Code 0 resets the view model and opens the
        /// run view, the listed codes show specific messages, and 100006, 100007 and 100020 show
        /// nothing.
        /// </summary>
        protected override void OnViewShowResult(int iresult, RunInfo arg2)
        {
            if (arg2.Obj != _viewModel?.ViewData)
            {
                return;
            }
            base.OnViewShowResult(iresult, arg2);
            switch (iresult)
            {
                case 0:
                    // The view model is re-initialised before the run view is created and shown.
                    _viewModel.Init();
                    MainWindow.ChangeView(CreateRunView(), true);
                    // The entry report depends on the function type. Each branch sends nothing
                    // when the app has no core function type.
                    var coreFuncType = SocialAppsHelper.GetAppCoreFuncName();
                    switch (SocialAppsHelper.CurrentFunType)
                    {
                        case FunctionTypes.Transfer:
                            if (coreFuncType != EnumCoreFuncNameType.NONE)
                            {
                                var dict = new Dictionary<string, string>
                                {
                                    { "Label1", DeviceBaseViewHelper.GetDeviceBrandAndSystem(_viewModel.ViewData.DeviceID1) },
                                    { "Label2", DeviceBaseViewHelper.GetDeviceBrandAndSystem(_viewModel.ViewData.DeviceID2)},
                                    { "Label3", SocialAppsHelper.IsCurrentTransferMerge ? "Merge" : "Direct"},
                                    { "Label4", DeviceBaseViewHelper.GetTransferDirection(_viewModel.ViewData.DeviceContext1,  _viewModel.ViewData.DeviceContext2)},
                                };

                                GAHelper.CoreFuncReportAsyn(EnumCategoryType.enter_2,
                                    coreFuncType,
                                    EnumActionType.click_3,
                                    dict
                                    );
                            }
                            break;
                        case FunctionTypes.Backup:
                            if (coreFuncType != EnumCoreFuncNameType.NONE)
                            {
                                var backupType = "Unknown";
                                // The backup source comes from the concrete view model type:
                                // Google, iCloud, or else Device. Only Device includes the brand
                                // and system of the source device.
                                if (_viewModel is GoogleBackupViewModel<TransferViewData>)
                                {
                                    backupType = "Google";
                                }
                                else if (_viewModel is ICloudViewModel<TransferViewData>)
                                {
                                    backupType = "iCloud";
                                }
                                else
                                {
                                    backupType = "Device";
                                }
                                var dict = new Dictionary<string, string>
                                {
                                    { "Label1", backupType },
                                    { "Label2", backupType == "Device" ? DeviceBaseViewHelper.GetDeviceBrandAndSystem(_viewModel.ViewData.DeviceID1) : "Null" },
                                };
                                GAHelper.CoreFuncReportAsyn(EnumCategoryType.enter_2,
                                    coreFuncType,
                                    EnumActionType.auto_8,
                                    dict
                                    );
                            }
                            break;
                        case FunctionTypes.Restore:
                            if (coreFuncType != EnumCoreFuncNameType.NONE)
                            {
                                var selectBackup = SocialAppsHelper.CurrentSelectedBackup;
                                // Missing or blank backup model and app version become "Unknown",
                                // e.g. model "X" with no version gives "X_Unknown".
                                var model = string.IsNullOrWhiteSpace(selectBackup?.Model) ? "Unknown" : selectBackup.Model;
                                var version = string.IsNullOrWhiteSpace(selectBackup?.SocialAppVersion) ? "Unknown" : selectBackup.SocialAppVersion;
                                var dict = new Dictionary<string, string>
                                {
                                    { "Label1", model + "_" + version },
                                    { "Label2", DeviceBaseViewHelper.GetDeviceBrandAndSystem(_viewModel.ViewData.DeviceID2) },
                                    { "Label3", _viewModel.ViewData.DeviceContext2.IsIOSDevice ? "iOSRestore" : "AndroidRestore" },
                                    { "Label4", SocialAppsHelper.CurrentSelectedBackup?.BackupSource ?? "Unknown"}
                                };
                                GAHelper.CoreFuncReportAsyn(EnumCategoryType.enter_2,
                                    coreFuncType,
                                    EnumActionType.auto_8,
                                    dict);
                            }
                            break;
                    }

                    // Each non-blank device ID is checked against the licence device limit.
                    if (!string.IsNullOrWhiteSpace(this._viewModel.ViewData.DeviceID1))
                    {
                        NewRegisterBuyHelper.IsExceedDeviceLimit(this._viewModel.ViewData.DeviceID1);
                    }
                    if (!string.IsNullOrWhiteSpace(this._viewModel.ViewData.DeviceID2))
                    {
                        NewRegisterBuyHelper.IsExceedDeviceLimit(this._viewModel.ViewData.DeviceID2);
                    }
                    break;
                case 23:
                    // Uses the name of the last checked device, so the message names that device
                    // and not necessarily the one the code came from.
                    AppViewHelper.ShowOneButtonMessageBox(string.Format(AppViewHelper.GetAppResourceStr("out_of_space"), currentCheckDeviceName));
                    break;
                case 33:
                    // The second argument to GetTempDisk is false; the returned disk fills the
                    // message.
                    AppViewHelper.ShowOneButtonMessageBox(string.Format(AppViewHelper.GetAppResourceStr("no_enough_space_on_disk"), 
                        DirectoryHelper.GetTempDisk(_viewModel.ViewData, false)));
                    break;
                case 100004:
                    NoInstall(arg2);
                    break;
                case 100019:
                    AppViewHelper.ShowOneButtonMessageBox(string.Format(AppViewHelper.GetAppResourceStr("upgrade_to_version"), currentCheckDeviceName, _viewModel.ViewData.SourceSocialAppVersion));
                    break;
                case 100006:
                case 100007:
                case 100020:
                    break;
                // 100005 and every code not listed show the generic device-info failure with the
                // last checked device name.
                case 100005:
                default:
                    AppViewHelper.ShowOneButtonMessageBox(string.Format(AppViewHelper.GetAppResourceStr("failed_to_detect_device_info"), currentCheckDeviceName));
                    break;
            }
        }

        /// <summary>
        /// Virtual so that subclasses can change the not-installed handling; the base shows a
        /// message naming the last checked device.
        /// </summary>
        public virtual void NoInstall(RunInfo arg2)
        {
            AppViewHelper.ShowOneButtonMessageBox(string.Format(AppViewHelper.GetAppResourceStr("no_whatsApp_detected"), currentCheckDeviceName));
        }

        /// <summary>
        /// Subclasses override this to open a different run view; the base opens TransferView with
        /// the shared view model.
        /// </summary>
        protected virtual ViewsBase CreateRunView()
        {
            return new TransferView(_viewModel, _viewHelper as TransferViewHelperBase);
        }
    }
}
