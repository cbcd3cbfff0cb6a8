/*
 * Drives the screen shown while a social-app transfer, backup or restore is running. The
 * constructor binds a view model to a view helper. On load, the view subscribes once to the view
 * model's step and run events, so each step outcome and the final outcome are reported through
 * GAHelper with labels built for the current function type. It then sets the DataContext and
 * starts the helper's run. Progress, operation-start, end and result callbacks are forwarded to
 * the helper. Go-back and window-close requests pass through a leave confirmation that depends on
 * the backup helper type and its current step.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Input;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.Helpers.BackupHelper;
using iCareFone4SocialApp.Helpers.TransferHelper;
using iCareFone4SocialApp.ViewDataModels;
using iCareFone4SocialApp.Views.Backup;
using ICareFone.ViewModel;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.IViewModel;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels.Apps;
using TS.Common.Helper;
using TS.ControlLib;
using TS.ControlLib.Dialogs;
using TS.ControlLib.Enums;
using TS.ControlLib.Helpers;
using TS.Foundation.Data;
using TS.Foundation.Data.Backup;
using TS.Foundation.Data.Device;

namespace iCareFone4SocialApp.Views
{
    public class RunningViewBase : ViewsBase
    {
        /// <summary>
        /// View data taken from the view model in the constructor; it also becomes the DataContext
        /// on load and holds the IsRunning, IsStopping and ResultValue flags that later handlers
        /// read.
        /// </summary>
        protected TransferViewData _viewData;
        protected ViewHelperBase _viewHelper;
        /// <summary>
        /// Set only at the very end of the reporting setup in OnViewLoad, so repeated loads of the
        /// same instance do not attach the step and run handlers twice.
        /// </summary>
        private bool _taskResultInitialized;

        /// <summary>
        /// Leaves ViewModel, _viewData and _viewHelper unset.
        /// </summary>
        public RunningViewBase()
        {

        }

        /// <summary>
        /// Binds the view model and helper and lets the helper initialise itself from the view
        /// model. It also hands the helper SetCurrentDeviceid as ActionChangeDeviceid, which
        /// changes the device id that disconnect handling compares against. Any exception here is
        /// swallowed, so fields after the failing step stay unset.
        /// </summary>
        public RunningViewBase(AppBaseViewModel<TransferViewData> vm, ViewHelperBase viewHelper)
        {
            try
            {
                ViewModel = vm;
                _viewData = vm.ViewData;
                _viewHelper = viewHelper;
                _viewHelper.InitViewData(vm);
                _viewHelper.ActionChangeDeviceid = SetCurrentDeviceid;
            }
            catch
            {

            }
        }



        public AppBaseViewModel<TransferViewData> ViewModel { get; set; }

        /// <summary>
        /// Sets up result reporting only for Transfer, Backup and Restore when the core function is
        /// not ICareFone. The common tail after the try block runs in every case: DataContext,
        /// StartRun, CanGoback and the close callback.
        /// </summary>
        protected override void OnViewLoad()
        {
            base.OnViewLoad();
            try
            {
                FunctionTypes resultFunType = SocialAppsHelper.CurrentFunType;
                if (!_taskResultInitialized &&
                    (resultFunType == FunctionTypes.Transfer ||
                    resultFunType == FunctionTypes.Backup ||
                    resultFunType == FunctionTypes.Restore))
                {
                    var currentApp = SocialAppsHelper.GetAppCoreFuncName();
                    if (currentApp != EnumCoreFuncNameType.ICareFone)
                    {
                        // Started at load, so the duration in the final report includes
                        // preparation time, not only the run itself.
                        var stopwatch = Stopwatch.StartNew();
                        // Label5 follows Label1 to Label4 for Transfer and Restore; Backup has
                        // only two base labels, so it overrides this with Label3.
                        string resultLabelKey = "Label5";
                        EnumCategoryType category;
                        EnumActionType action;
                        string dataType;
                        Dictionary<string, string> resultLabels;
                        Func<EnumOperateType_Transfer, bool> isFinalOperation;

                        switch (resultFunType)
                        {
                            case FunctionTypes.Transfer:
                                category = EnumCategoryType.Transfer;
                                action = EnumActionType.TransferData;
                                // Spaces are stripped from the app name, so a two-word name such
                                // as "Ab Cd" is reported as "AbCd".
                                dataType = SocialAppsHelper.GetAppName().Replace(" ", string.Empty);
                                string srcDeviceType = DeviceBaseViewHelper.GetDeviceBrandAndSystem(_viewData.DeviceID1);
                                string dstDeviceType = DeviceBaseViewHelper.GetDeviceBrandAndSystem(_viewData.DeviceID2);
                                string transferModeType = DeviceBaseViewHelper.GetTransferDirection(_viewData.DeviceContext1, _viewData.DeviceContext2);
                                resultLabels = new Dictionary<string, string>
                                {
                                    { "Label1", srcDeviceType },
                                    { "Label2", dstDeviceType },
                                    { "Label3", SocialAppsHelper.IsCurrentTransferMerge ? "Merge" : "Direct" },
                                    { "Label4", transferModeType }
                                };
                                // Only these two operations count as the end of a transfer; every
                                // other RunCompleted operation is ignored by the run handler.
                                isFinalOperation = (operation) =>
                                    operation == EnumOperateType_Transfer.Transfer_Done ||
                                    operation == EnumOperateType_Transfer.EndtoEnd_Done;
                                break;
                            case FunctionTypes.Backup:
                                category = EnumCategoryType.Backup;
                                action = EnumActionType.BackupData;
                                // The source is chosen by view model type: Google, then iCloud,
                                // otherwise Device. A device brand and system is looked up only
                                // for Device; the other sources report the literal string "Null".
                                dataType = ViewModel is GoogleBackupViewModel<TransferViewData> ?
                                    "Google" :
                                    ViewModel is ICloudViewModel<TransferViewData> ?
                                        "iCloud" :
                                        "Device";
                                string deviceType = dataType == "Device" ? DeviceBaseViewHelper.GetDeviceBrandAndSystem(_viewData.DeviceID1) : "Null";
                                resultLabelKey = "Label3";
                                resultLabels = new Dictionary<string, string>
                                {
                                    { "Label1", dataType },
                                    { "Label2", deviceType }
                                };
                                // For non-iCloud backups, the iOS backup view model ends on
                                // IosBackup_Done and every other view model ends on
                                // AndroidBackup_Done.
                                EnumOperateType_Transfer finalOperation = ViewModel is IOSBackupViewModel<TransferViewData> ?
                                    EnumOperateType_Transfer.IosBackup_Done :
                                    EnumOperateType_Transfer.AndroidBackup_Done;
                                ICloudViewModel<TransferViewData> iCloudBackup = ViewModel as ICloudViewModel<TransferViewData>;
                                // For iCloud, the final operation is AndroidBackup_Done, but only
                                // once HasStartedBackupGeneration is true. The property is read
                                // each time the event fires, not when the lambda is created.
                                isFinalOperation = (operation) => iCloudBackup != null ?
                                    iCloudBackup.HasStartedBackupGeneration &&
                                        operation == EnumOperateType_Transfer.AndroidBackup_Done :
                                    operation == finalOperation;
                                break;
                            case FunctionTypes.Restore:
                                category = EnumCategoryType.Restore;
                                action = EnumActionType.RestoreData;
                                // iOS versus Android restore is decided by whether the view model
                                // implements IRestoreViewModel; that choice sets both dataType and
                                // the final operation.
                                bool isIOSRestore = ViewModel is IRestoreViewModel<TransferViewData>;
                                dataType = isIOSRestore ? "iOSRestore" : "AndroidRestore";
                                string restoreDeviceType = DeviceBaseViewHelper.GetDeviceBrandAndSystem(_viewData.DeviceID2);
                                BackupFileInfo currentBackup = SocialAppsHelper.CurrentSelectedBackup;
                                // A blank or missing model or version becomes "Unknown", so Label1
                                // for model "X" with no version is "X_Unknown".
                                string backupModel = string.IsNullOrWhiteSpace(currentBackup?.Model) ? "Unknown" : currentBackup.Model;
                                string backupVersion = string.IsNullOrWhiteSpace(currentBackup?.SocialAppVersion) ? "Unknown" : currentBackup.SocialAppVersion;

                                resultLabels = new Dictionary<string, string>()
                                {
                                    { "Label1", backupModel + "_" + backupVersion},
                                    { "Label2", restoreDeviceType },
                                    { "Label3", dataType },
                                    { "Label4", SocialAppsHelper.CurrentSelectedBackup?.BackupSource ?? "Unknown" }
                                };
                                EnumOperateType_Transfer restoreFinalOperation = isIOSRestore ?
                                    EnumOperateType_Transfer.IosRestore_Done :
                                    EnumOperateType_Transfer.AndroidRestore_Done;
                                isFinalOperation = (operation) => operation == restoreFinalOperation;
                                break;
                            default:
                                throw new InvalidOperationException("Unsupported result GA function: " + resultFunType);
                        }

                        // Maps the function type to the per-step action; the default branch covers
                        // Transfer, since other types threw above.
                        EnumActionType act;
                        switch (resultFunType)
                        {
                            case FunctionTypes.Restore:
                                act = EnumActionType.RestoreStep;
                                break;
                            case FunctionTypes.Backup:
                                act = EnumActionType.BackupStep;
                                break;
                            default:
                                act = EnumActionType.TransferStep;
                                break;
                        }
                        EnumActionType stepAction = act;
                        // Backup step labels go into Label3 and Label4, right after its two base
                        // labels; the other types use Label5 and Label6 after Label1 to Label4.
                        // The collection initializer uses Add, which throws on a duplicate key, so
                        // these keys must not already be in the base labels.
                        string stepLabelKey = resultFunType == FunctionTypes.Backup ? "Label3" : "Label5";
                        string stepResultLabelKey = resultFunType == FunctionTypes.Backup ? "Label4" : "Label6";
                        // A separate copy of the base labels; each step event copies it again
                        // before adding its own two entries.
                        Dictionary<string, string> stepLabels = new Dictionary<string, string>(resultLabels);

                        ViewModel.StepCompleted += (stepName, stepInfo) =>
                        {
                            // Step reports with a blank name or the name "Null" are logged and
                            // dropped instead of being sent.
                            if (string.IsNullOrWhiteSpace(stepName) ||
                                string.Equals(stepName, "Null", StringComparison.OrdinalIgnoreCase))
                            {
                                LogHelper.WriteErrorLog("Invalid GA step name, action={0}, VM={1}", stepAction, ViewModel.GetType());
                                return;
                            }

                            int code = stepInfo.Code;
                            string result;
                            // Outcome mapping: the stop code gives Stop and OK gives Suc. Any
                            // other code gives PartFail only when some but not all items finished,
                            // e.g. 3 of 10; 0 of 10, or 10 of 10 with a failing code, gives Fail.
                            if (code == ConstMsgCode.CoreTransfer_OperationStop)
                            {
                                result = "Stop";
                            }
                            else if (code == ConstMsgCode.OK)
                            {
                                result = "Suc";
                            }
                            else
                            {
                                result = stepInfo.SucceedOrDoneCount > 0 && stepInfo.SucceedOrDoneCount < stepInfo.TotalCount ?
                                    "PartFail" :
                                    "Fail";
                            }


                            // OK is reported as "Null"; any other code is its invariant decimal
                            // text, e.g. "Fail_" followed by the code.
                            string resultCode = code == ConstMsgCode.OK ? "Null" : code.ToString(CultureInfo.InvariantCulture);
                            var labels = new Dictionary<string, string>(stepLabels)
                            {
                                { stepLabelKey, stepName },
                                { stepResultLabelKey, result + "_" + resultCode }
                            };
                            GAHelper.CoreFuncReportAsyn(category, currentApp, stepAction, labels);
                        };

                        ViewModel.RunCompleted += (operation, resultInfo) =>
                        {
                            // RunCompleted also fires for intermediate operations, so only the
                            // final operation chosen above produces a result report.
                            if (!isFinalOperation(operation))
                                return;

                            int resultCode = resultInfo.Code;
                            string result;
                            if (resultCode == ConstMsgCode.CoreTransfer_OperationStop)
                            {
                                result = "Stop";
                            }
                            else if (resultCode == ConstMsgCode.DeviceManageCode.DeviceStateInconformity)
                            {
                                result = "PartFail";
                            }
                            else if (resultCode == ConstMsgCode.OK)
                            {
                                result = "Suc";
                            }
                            else
                            {
                                result = resultInfo.SucceedOrDoneCount > 0 && resultInfo.SucceedOrDoneCount < resultInfo.TotalCount ?
                                    "PartFail" :
                                    "Fail";
                            }

                            // The cast truncates toward zero, so 95.8 elapsed seconds are reported
                            // as "95".
                            string duraion = ((long)stopwatch.Elapsed.TotalSeconds).ToString(CultureInfo.InvariantCulture);
                            string disResultCode = resultCode == ConstMsgCode.OK ? "Null" : resultCode.ToString(CultureInfo.InvariantCulture);
                            var labels = new Dictionary<string, string>(resultLabels)
                            {
                                { resultLabelKey, result + "_" + dataType + "_" + duraion + "_" + disResultCode }
                            };
                            GAHelper.CoreFuncReportAsyn(category, currentApp, action, labels);
                        };
                        _taskResultInitialized = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure while building the reports is only logged; the view still sets its
                // DataContext and starts the run below.
                LogHelper.WriteExceptionLog("Task result GA", ex);
            }
            DataContext = _viewData;
            _viewHelper.StartRun();
            MainWindow.CurrentMain.CanGoback = true;
            // Registers the close check for the main window; OnviewUnloaded removes it, so a view
            // that has left no longer answers close requests.
            MainWindow.CurrentMain.FuncManualCloseResult = MainWindowClosing;
        }
        protected override void OnviewUnloaded()
        {
            base.OnviewUnloaded();
            MainWindow.CurrentMain.FuncManualCloseResult -= MainWindowClosing;
        }

        protected override void OnViewUpdateUI()
        {
            base.OnViewUpdateUI();
            _viewHelper.UpdateUI();
        }

        /// <summary>
        /// True only when the app is not GBWhatsApp, the function is Backup, and the helper is one
        /// of the five backup helper types listed.
        /// </summary>
        internal bool IsBackupFlow
        {
            get
            {
                return !SocialAppsHelper.IsGBWhatsApp &&
                    SocialAppsHelper.CurrentFunType == FunctionTypes.Backup &&
                    (_viewHelper is BackupIOSViewHelper ||
                    _viewHelper is BackupAndoridViewHelper ||
                    _viewHelper is EndToEndAndroidBackupHelper ||
                    _viewHelper is GoogleBackupViewHelper ||
                    _viewHelper is ICloudBackupViewHelper);
            }
        }

        /// <summary>
        /// Non-backup flows and iOS backup always ask. Other backup helpers ask only from a
        /// protected step on: step 2 for Google, step 1 for the rest. For example, a Google backup
        /// at step 1 leaves without a prompt.
        /// </summary>
        internal bool ShouldShowLeaveConfirmation()
        {
            if (!IsBackupFlow || _viewHelper is BackupIOSViewHelper)
            {
                return true;
            }

            int protectedStepIndex = _viewHelper is GoogleBackupViewHelper ? 2 : 1;
            return _viewHelper.CurrentStepIndex >= protectedStepIndex;
        }

        private bool ConfirmLeave()
        {
            // Leaving is allowed without a dialog when no confirmation is needed; otherwise the
            // user's answer decides.
            return !ShouldShowLeaveConfirmation() ||
                AppViewHelper.ConfirmRunningLeave(IsBackupFlow);
        }

        /// <summary>
        /// Returns whether the main window may close. A backup flow that was already confirmed for
        /// this view returns true without asking again. On confirmation, a backup flow records this
        /// view instead of stopping the run, while other flows stop the view model.
        /// </summary>
        internal bool MainWindowClosing()
        {
            bool isBackupFlow = IsBackupFlow;
            if (isBackupFlow &&
                ReferenceEquals(MainWindow.CurrentMain.ConfirmedBackupCloseView, this))
            {
                return true;
            }

            if (ConfirmLeave())
            {
                LogHelper.WriteLog("RunningViewBase close window,Type={0}", GetType());
                if (isBackupFlow)
                {
                    MainWindow.CurrentMain.ConfirmedBackupCloseView = this;
                }
                else
                {
                    ViewModel.Stop();
                }
                return true;
            }
            LogHelper.WriteLog("RunningViewBase cacel close window,Type={0}", GetType());
            return false;
        }

        public override void OnClickMainWindowGoBackButton(ExecutedRoutedEventArgs obj)
        {
            LogHelper.WriteLog("Result Code=《《《《《《《《《《《《《《《《《《User Clicked Goback!viewData.IsRunning={0}", _viewData.IsRunning);
            if (ConfirmLeave())
            {
                // Going back is switched off after the user confirms; OnViewLoad is where it is
                // switched on again.
                MainWindow.CurrentMain.CanGoback = false;
                // A running task is stopped; when nothing is running, the view navigates back
                // directly.
                if (_viewData.IsRunning)
                {
                    ViewModel.Stop();
                }
                else
                {
                    GoBack();
                }
            }
        }

        /// <summary>
        /// Reports the go-back, clears IsStopping, and then on a background task deletes the cache
        /// folders. After a 100 ms pause it switches to the navigation view on the UI thread.
        /// </summary>
        protected virtual void GoBack()
        {
            GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104035);
            _viewData.IsStopping = false;

            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                SocialAppsHelper.DeleteCacheFolders(false);

                System.Threading.Thread.Sleep(100);
                DispatcherHelper.OnUIThread(() =>
                {
                    MainWindow.CurrentMain.ChangeToNavigationView();
                });


            });

        }

        protected override void OnViewDeviceDisconnected(IDeviceContextBase deviceContext)
        {
            // A non-zero ResultValue means an outcome was already recorded, so a later disconnect
            // is ignored.
            if (_viewData.ResultValue != 0)
                return;

            // Only a disconnect of the watched device id counts. It is recorded as
            // DeviceDisconected, so further disconnects are ignored, and the disconnect notice is
            // shown.
            if (null != deviceContext && deviceContext.DeviceID == _currentDeviceid)
            {
                _viewData.ResultValue = ConstMsgCode.DeviceManageCode.DeviceDisconected;
                DeviceBaseViewHelper.ShowDisconnect(_currentDeviceid, true);
            }
        }

        protected override void OnViewDeviceStateChanged(IDeviceContextBase deviceContext)
        {
        }



        /// <summary>
        /// Forwards the operation arguments to the helper first, then sends one transfer report
        /// code for each listed operation; operations not listed send nothing.
        /// </summary>
        protected override void OnViewStartOperate(EnumOperateType_Transfer arg1, VMArg<object, bool> arg2)
        {
            base.OnViewStartOperate(arg1, arg2);
            _viewHelper.OperateChanged(arg2);
            switch (arg1)
            {
                case EnumOperateType_Transfer.DeviceContext1Preparing:
                    {
                        GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104013);
                    }
                    break;
                case EnumOperateType_Transfer.DeviceContext2Preparing:
                    {
                        GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104021);
                    }
                    break;
                case EnumOperateType_Transfer.DeviceContext1Prepare_Done:
                    {
                        GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104023);
                    }
                    break;
                case EnumOperateType_Transfer.DeviceContext2Prepare_Done:
                    {
                        GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104025);
                    }
                    break;
                case EnumOperateType_Transfer.Transfer_InitEmih:
                    {
                        GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104057);
                    }
                    break;
                case EnumOperateType_Transfer.Transfer_Cleaning:
                    {
                        GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104040);
                    }
                    break;
                case EnumOperateType_Transfer.Transfer_DeInitEmih:
                    {
                        GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104081);
                    }
                    break;
                case EnumOperateType_Transfer.DataPacking:
                    {
                        GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP105017);
                    }
                    break;
                case EnumOperateType_Transfer.DeviceContext2Repairing:
                    {
                        GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP105042);
                    }
                    break;
                case EnumOperateType_Transfer.DataChecking:
                    {
                        GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP105051);
                    }
                    break;
                case EnumOperateType_Transfer.DataRestoring:
                    {
                        GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP105053);
                    }
                    break;
                case EnumOperateType_Transfer.BackupDataEncrypting:
                    {
                        GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP105044);
                    }
                    break;
            }

        }

        protected override void OnViewUpdateProgress(double percent, RunInfo arg)
        {
            base.OnViewUpdateProgress(percent, arg);
            _viewHelper.UpdateProgress(percent, arg);
        }

        /// <summary>
        /// Only the helper handles the end of an operation here; the base implementation is not
        /// called.
        /// </summary>
        protected override void OnViewProcessEnded(EnumOperateType_Transfer arg1, RunInfo arg2)
        {
            _viewHelper.OperateEnded(arg1, arg2);
        }
        /// <summary>
        /// BackupCancel is treated as a go-back rather than an error: the code is stored and the
        /// view returns to navigation.
        /// </summary>
        protected override void OnViewShowResult(int iresult, RunInfo arg2)
        {
            if (iresult == ConstMsgCode.BackupCancel)
            {
                _viewData.ResultValue = iresult;
                GoBack();
                return;
            }
            if (iresult != ConstMsgCode.OK)
            {
                // The error view is shown before ResultValue is set, and the non-zero value then
                // makes later disconnects ignored.
                _viewHelper.ShowErrorResultView(iresult, arg2);
                _viewData.ResultValue = iresult;

                // Corrupted data during DataPacking shows a message box, except for the Google
                // backup and the two end-to-end helpers. WhatsApp gets a message made of two
                // joined resource strings.
                if (_currentOperate == EnumOperateType_Transfer.DataPacking && iresult == ConstMsgCode.TransferCode.DataIsBeErrored && !(_viewHelper is GoogleBackupViewHelper || _viewHelper is EndToEndAndToIosViewHelper || _viewHelper is EndToEndAndroidBackupHelper))
                {
                    string backupAbnormalMsg = AppViewHelper.GetAppResourceStr("The_data_is_abnormal_Please_try_again_after_re_cre");
                    string backupKeyVerificationMsg = AppViewHelper.GetAppResourceStr("It_is_recommended_to_pass_key_verification_after_e");
                    string backupMsg = AppViewHelper.GetAppResourceStr("The_data_is_abnormal_please_create_a_new_backup_fi");
                    if (SocialAppsHelper.IsWhatsApp)
                    {
                        backupMsg = backupAbnormalMsg + backupKeyVerificationMsg;
                    }
                    string ContinueBtn = AppViewHelper.GetAppResourceStr("Okay_go_back_to_the_phone_now");
                    EnumMessageButton result = TSMessageBox.ShowOneButtonMessageBox(backupMsg, ContinueBtn,
                        "", "", "", "", "", null, EnumMessageImage.Failure);
                    // Choosing the single button restarts the flow in this order: the helper is
                    // reinitialised from the view model, the UI is refreshed, the run is started,
                    // and the view model is reset.
                    if (result == EnumMessageButton.ButtonOne)
                    {
                        _viewHelper.InitViewData(ViewModel);
                        _viewHelper.UpdateUI();
                        _viewHelper.StartRun();
                        ViewModel.Reset();
                    }
                }
            }
            else if (iresult == ConstMsgCode.OK)
            {
                // When the current operation is TsRuningLogViewDispaly, success deletes the cache
                // folders, clears the watched device id and shows the success view. Otherwise the
                // helper shows progress success with the run info.
                if (_currentOperate == EnumOperateType_Transfer.TsRuningLogViewDispaly)
                {
                    SocialAppsHelper.DeleteCacheFolders(false);
                    SetCurrentDeviceid(null);
                    _viewHelper.ShowSuccessView();
                }
                else
                {
                    _viewHelper.ShowProgressSuccess(arg2);
                }
            }
        }
    }
}
