/*
 * Shared base for helpers that drive a transfer, backup or restore view model. It holds the
 * AppBaseViewModel, reads its TransferViewData, sets up the progress list, and starts the view
 * model through a view's device check. When an operation fails, GetResultViewModel turns the
 * operation type and error code into a DialogModel of localized title, description and hyperlink
 * texts. OperateEnded maps the same kind of pair to GAHelper report events. State passes through
 * ViewModel, currentCheckDeviceName and ViewData.ResultValue: the device checks fill the name used
 * in dialog texts, and a disconnect saved in ResultValue later turns a report into "NotConnect".
 * ViewModel must be assigned before anything reads ViewData.
 */
using ICareFone.ViewModel;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.IViewDataModels;
using ICareFone.ViewModel.ViewDataModels;
using TS.Common.Helper;
using TS.Foundation.Data;
using TS.Foundation.Data.Device;
using TS.Foundation.Enums;
using iCareFone4SocialApp.Views;
using iCareFone4SocialApp.ViewDataModels;
using log4net;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Linq;
using TS.ControlLib.ViewData.Model;
using ICareFone.ViewModel.Enums;
using System.Globalization;
using ICareFone.ViewModel.ViewModels.Apps;

namespace iCareFone4SocialApp.Helpers
{
    public class ViewHelperBase
    {
        /// <summary>
        /// Assigned by InitProgressAndViewModel. ViewData, every OperateEnded report and
        /// StartRunViewModelOnView read it, and ViewData throws a NullReferenceException while it
        /// is null.
        /// </summary>
        public AppBaseViewModel<TransferViewData> ViewModel;
        public Action <string> ActionChangeDeviceid;

        /// <summary>
        /// Colored device name built by GetColorDeviceName. CheckCurrentDeviceConnect and the
        /// two-argument StartRunViewModelOnView fill it, and the ConnectionUnstable and
        /// DeviceWithLowSpace dialog texts insert it. It starts empty, so those texts carry an
        /// empty name until one of those methods runs.
        /// </summary>
        protected string currentCheckDeviceName = "";

        /// <summary>
        /// Empty in this class, so calling it on a plain instance neither assigns ViewModel nor
        /// prepares any data.
        /// </summary>
        public virtual void InitViewData(AppBaseViewModel<TransferViewData> viewModel)
        {

        }

        /// <summary>
        /// Not cached: each read goes through the current ViewModel, so it follows any
        /// reassignment.
        /// </summary>
        public TransferViewData ViewData
        {
            get { return this.ViewModel.ViewData; }
        }

        /// <summary>
        /// Acts only when the device id is not blank, and then asks DeviceHelper for a context. A
        /// missing context shows a one-button message naming the colored device and stores
        /// DeviceDisconnected in ViewData.ResultValue; OperateEnded later reports that as
        /// "NotConnect". It also sets arg2.ReturnObj to false. A present context leaves ReturnObj
        /// as the caller set it.
        /// </summary>
        protected void CheckCurrentDeviceConnect(VMArg<object, bool> arg2, string deviceid)
        {
            if (!string.IsNullOrWhiteSpace(deviceid))
            {
                var device = DeviceHelper.GetDeviceContext(deviceid);
                // Refreshed before the null check, so later dialog texts name this device whether
                // or not it is still connected.
                this.currentCheckDeviceName = GetColorDeviceName(deviceid);
                if (device == null)
                {
                    // The resource text is a format pattern whose first placeholder receives the
                    // colored name.
                    string tips = string.Format(AppViewHelper.GetAppResourceStr("device_disconnected"), currentCheckDeviceName);
                    AppViewHelper.ShowOneButtonMessageBox(tips);
                    ViewData.ResultValue = (int)EnumErrorType.DeviceDisconnected;
                    LogHelper.Error("CheckCurrentDeviceConnect Deviceid：" + deviceid + "," + tips);
                    arg2.ReturnObj = false;
                }
            }
        }

        /// <summary>
        /// Returns an empty string for a null or empty id without asking DeviceHelper. Otherwise it
        /// returns the device name wrapped by AppViewHelper.GetColorText with a fixed color value.
        /// </summary>
        private string GetColorDeviceName(string deviceid)
        {
            if (string.IsNullOrEmpty(deviceid))
            {
                return "";
            }
            return AppViewHelper.GetColorText(DeviceHelper.GetDeviceName(deviceid), "#06CFC8");
        }

        /// <summary>
        /// Must run before ViewData is read, because ViewData goes through the ViewModel assigned
        /// here. It resets the step index to -1 and rebuilds ProgressInfos with exactly count new
        /// entries, whatever was there before. For example, count 3 gives three fresh ProgressInfo
        /// objects, and count 0 or less leaves the list empty.
        /// </summary>
        protected void InitProgressAndViewModel(AppBaseViewModel<TransferViewData> viewModel, int count)
        {
            this.ViewModel = viewModel;
            this.CurrentStepIndex = -1;
            // Clearing first keeps entries from an earlier run from remaining beside the new ones.
            ViewData.ProgressInfos.Clear();
            for (int i = 0; i < count; i++)
            {
                ViewData.ProgressInfos.Add(new ProgressInfo());
            }
        }

        /// <summary>
        /// -1 means no step has started; each initialization sets it back to -1.
        /// </summary>
        internal int CurrentStepIndex { get; set; } = -1;

        /// <summary>
        /// Empty here, as are UpdateUI, OperateChanged, OperateMiddleChanged, UpdateProgress,
        /// ShowProgressSuccess and ShowSuccessView, so calling any of them on a plain
        /// ViewHelperBase has no effect.
        /// </summary>
        internal virtual void StartRun()
        {
        }

        internal virtual void UpdateUI()
        {
        }

        /// <summary>
        /// Does nothing while ViewModel is null. Otherwise it passes the view's
        /// CheckDeviceRunViewModel a callback that calls ViewModel.StartRun, together with true, so
        /// the view decides whether and when the run starts.
        /// </summary>
        protected void StartRunViewModelOnView(ViewsBase view)
        {
            if (this.ViewModel != null)
            {
                view.CheckDeviceRunViewModel(() =>
                {
                    this.ViewModel.StartRun();
                }, true);
            }
        }

        /// <summary>
        /// Sets the view's device and refreshes the colored name before delegating, so both are
        /// current when the run is triggered.
        /// </summary>
        protected void StartRunViewModelOnView(ViewsBase view,string deviceID)
        {
            view.SetCurrentDeviceid(deviceID);
            this.currentCheckDeviceName = GetColorDeviceName(deviceID);
            StartRunViewModelOnView(view);
        }

        internal virtual void OperateChanged(VMArg<object, bool> arg2)
        {
        }

        internal virtual void OperateMiddleChanged(object ss)
        {
        }

        internal virtual void UpdateProgress(double percent, RunInfo arg)
        {
        }

        /// <summary>
        /// Builds the failure dialog in three passes that overwrite each other: a title from which
        /// device failed, then a title from the operation type, then the description, hyperlink
        /// texts and sometimes the title from the error code in iresult. Later passes win. For a
        /// Transfer run with currentDeviceid equal to DeviceID2 and currentOper RestoreChatFailed,
        /// the title goes restore_failed, then transfer_failed, then back to restore_failed. Any
        /// exception is logged, and the partly filled model is still returned.
        /// </summary>
        internal virtual DialogModel GetResultViewModel(int iresult, string currentDeviceid, EnumOperateType_Transfer currentOper, RunInfo arg2)
        {
            DialogModel resultModel = new DialogModel();
            try
            {
                // A blank id means no single device is blamed, so the title depends only on
                // whether the current function is Backup.
                if (string.IsNullOrWhiteSpace(currentDeviceid))
                {
                    if (SocialAppsHelper.CurrentFunType == FunctionTypes.Backup)
                    {
                        resultModel.Title = AppViewHelper.GetAppResourceStr("failed_generate_backup_for_view_and_restore");
                    }
                    else
                    {
                        resultModel.Title = AppViewHelper.GetAppResourceStr("generate_restore_data_failed");
                    }
                }
                else if (currentDeviceid == (this.ViewData as BackupViewData).DeviceID1)
                {
                    // An id matching DeviceID1 gets the backup failure title. An id matching
                    // neither device leaves the title empty unless the operation switch below sets
                    // one.
                    resultModel.Title = AppViewHelper.GetAppResourceStr("backup_failed");
                }
                else if (currentDeviceid == ViewData.DeviceID2)
                {
                    //恢复为恢复，转移为转移
                    resultModel.Title = AppViewHelper.GetAppResourceStr("restore_failed");
                    // Starts from restore_failed and changes to transfer_failed for any function
                    // type other than Restore.
                    if (SocialAppsHelper.CurrentFunType != FunctionTypes.Restore)
                    {
                        resultModel.Title = AppViewHelper.GetAppResourceStr("transfer_failed");
                    }
                }
                // Overrides the device-based title only for the listed operation types; other
                // operations keep it.
                switch (currentOper)
                {
                    case EnumOperateType_Transfer.BackupDeviceStart:
                    case EnumOperateType_Transfer.PackOpResult:
                    case EnumOperateType_Transfer.Device_Restore_Complete:
                        {
                            resultModel.Title = AppViewHelper.GetAppResourceStr("failed_get_whatsApp_data_from_android_source_device");
                        }
                        break;
                    case EnumOperateType_Transfer.FileTransferLongSpace:
                    case EnumOperateType_Transfer.RestoreDataFailed:
                    case EnumOperateType_Transfer.RestoreChatFailed:
                        {
                            resultModel.Title = AppViewHelper.GetAppResourceStr("restore_failed");
                        }
                        break;
                    case EnumOperateType_Transfer.NoSuchKeyNameOnServer:
                    case EnumOperateType_Transfer.Device_Restore_Progress:
                    case EnumOperateType_Transfer.AppMigration:
                    case EnumOperateType_Transfer.DownloadPackage:
                        {
                            resultModel.Title = AppViewHelper.GetAppResourceStr("downloading_failed");
                        }
                        break;
                    case EnumOperateType_Transfer.RecorveyChatHistory:
                        {
                            resultModel.Title = AppViewHelper.GetAppResourceStr("Merging_data_failed_");
                        }
                        break;
                    case EnumOperateType_Transfer.DecryptPreparedInfo:
                        {
                            resultModel.Title = AppViewHelper.GetAppResourceStr("Text_information_restore_failed_");
                        }
                        break;
                    case EnumOperateType_Transfer.CheckDataError:
                        {
                            resultModel.Title = AppViewHelper.GetAppResourceStr("an_error_occurred_to_check_please_try_again");
                        }
                        break;
                }
                // Every dialog built here gets the retry button text, whatever the error.
                resultModel.YesContent = AppViewHelper.GetAppResourceStr("try_again_button");
                // Known error codes set the description here. Any code without a case falls to the
                // nested switch on the operation type.
                switch ((EnumErrorType)iresult)
                {
                    case EnumErrorType.NoData:
                        {
                            // NoData replaces any title set above. The description depends on
                            // whether the transfer goes to iOS, either directly or from the cloud.
                            resultModel.Title = AppViewHelper.GetAppResourceStr("no_whatsapp_data_detected");
                            var addMessage = "";
                            if (SocialAppsHelper.CurrentTransferType == TransferType.ToIOS || SocialAppsHelper.CurrentTransferType == TransferType.CloudToIOS)
                            {
                                resultModel.DescriptionMain = AppViewHelper.GetAppResourceStr("Please_make_sure_there_is_WhatsApp_data_on_the_tar")+ addMessage;
                            }else
                            {
                                resultModel.DescriptionMain = AppViewHelper.GetAppResourceStr("make_sure_has_data")+ addMessage;
                            }
                        }
                        break;
                    //空间不足，请在您的移动设备上释放一些空间。
                    case EnumErrorType.LowSpace:
                        {
                            // The text names the root of the temp folder chosen for this view data
                            // and the minimum required space as formatted by ToStorage.
                            string tempFolder = DirectoryHelper.GetTempFolder(this.ViewData as IBackupViewData);
                            resultModel.DescriptionMain = string.Format(AppViewHelper.GetAppResourceStr("free_up_space"), DirectoryHelper.GetPathRoot(tempFolder, false), (this.ViewData as BackupViewData).MinRequiredSpace.ToStorage());
                        }
                        break;
                    case EnumErrorType.DeviceWithLowSpace:
                        {
                            // Uses the name saved by CheckCurrentDeviceConnect or
                            // StartRunViewModelOnView, which is empty if neither has run.
                            resultModel.DescriptionMain = string.Format(AppViewHelper.GetAppResourceStr("free_up_device_space"), currentCheckDeviceName.ToString(), (this.ViewData as BackupViewData).MinRequiredSpace.ToStorage());
                        }
                        break;
                    case EnumErrorType.DeviceMDMLock:
                    case EnumErrorType.DeviceMDMRestrict:
                        {
                            // The tip text comes from the MDM key, and the default feedback_link
                            // text is replaced by the how-to-close text.
                            SetHyperlink(resultModel, "", "make_sure_your_mobile_device_management_mdm_lock_i_how_to_close", "How_to_close_");
                        }
                        break;
                    case EnumErrorType.ConnectionUnstable:
                        {
                            resultModel.DescriptionMain = string.Format(AppViewHelper.GetAppResourceStr("connection_unstable"), currentCheckDeviceName);
                        }
                        break;
                    case EnumErrorType.NetworkError:
                        {
                            SetHyperlink(resultModel, "", "network_error");
                        }
                        break;
                    case EnumErrorType.RestoreNotComplete:
                        {
                            resultModel.DescriptionMain = string.Format(AppViewHelper.GetAppResourceStr("Data_restore_did_not_complete_successfully_Please_"));
                        }
                        break;
                    default:
                        // Reached only for error codes without a case above, so the description
                        // depends on the operation type and the counts in arg2.
                        switch (currentOper)
                        {
                            case EnumOperateType_Transfer.DevicePreparedInfo:
                            case EnumOperateType_Transfer.TransferSigleFileProgress:
                                {
                                    // Done and total counts fill the placeholders in that order,
                                    // e.g. 12 and 40.
                                    resultModel.DescriptionMain = string.Format(AppViewHelper.GetAppResourceStr("files_transferred"), arg2.SucceedOrDoneCount, arg2.TotalCount);
                                }
                                break;
                            case EnumOperateType_Transfer.BackupDeviceStart:
                            case EnumOperateType_Transfer.Device_Restore_Complete:
                            case EnumOperateType_Transfer.Device_Restore_Progress:
                            case EnumOperateType_Transfer.AppMigration:
                            case EnumOperateType_Transfer.DownloadPackage:
                                {
                                    // More than one item gives the detected-count text; one or
                                    // zero items falls back to the generic hyperlink texts.
                                    if (arg2.TotalCount > 1)
                                    {
                                        resultModel.DescriptionMain = string.Format(AppViewHelper.GetAppResourceStr("files_has_been_detected"), arg2.SucceedOrDoneCount, arg2.TotalCount);
                                    }
                                    else
                                    {
                                        SetHyperlink(resultModel, currentDeviceid);
                                    }
                                }
                                break;
                            case EnumOperateType_Transfer.FileTransferLongSpace:
                            case EnumOperateType_Transfer.RestoreDataFailed:
                                {
                                    SetHyperlink(resultModel, currentDeviceid, "unknown_error_occured");
                                }
                                break;
                            case EnumOperateType_Transfer.CopyFileFromDeviceToPathWithMakeInfo:
                                {
                                    // Only codes not caught by the outer switch reach here.
                                    // ConnectionRefuse during a Transfer gets the locked-phone
                                    // text.
                                    if (iresult == (int)EnumErrorType.ConnectionRefuse && SocialAppsHelper.CurrentFunType == FunctionTypes.Transfer)
                                    {
                                        resultModel.DescriptionMain = AppViewHelper.GetAppResourceStr("iphone_is_locked_and_cannot_back_up_data_please");
                                    }
                                    else
                                    {
                                        SetHyperlink(resultModel, currentDeviceid);
                                    }
                                }
                                break;
                            default:
                                {
                                    // With no tip key, SetHyperlink picks replug_or_feedback when
                                    // a device id is known and unknown_error_occured when it is
                                    // not.
                                    SetHyperlink(resultModel, currentDeviceid);
                                }
                                break;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {                
                // Logs the message and the concrete helper type only; fields already set stay in
                // the returned model.
                LogHelper.WriteErrorLog("GetResultViewModel exception:{0},type={1}", ex.Message, this.GetType());
            }

            return resultModel;
        }

        /// <summary>
        /// Fills the tip and link texts from resource keys. A blank tipkey is chosen from the
        /// device id: a blank id gives unknown_error_occured, and any other id gives
        /// replug_or_feedback. linkkey defaults to feedback_link, so callers pass it only to
        /// replace that text.
        /// </summary>
        protected void SetHyperlink(DialogModel dm, string currentDeviceid = "", string tipkey = "",string linkkey="feedback_link")
        {
            
            if (string.IsNullOrWhiteSpace(tipkey))
            {
                tipkey = "unknown_error_occured";
                if (!string.IsNullOrWhiteSpace(currentDeviceid))
                {
                    tipkey = "replug_or_feedback";
                }
            }
            dm.HyperlinkTips = AppViewHelper.GetAppResourceStr(tipkey);
            dm.HyperlinkRichText = AppViewHelper.GetAppResourceStr(linkkey);
        }

        /// <summary>
        /// Turns an ended operation and its RunInfo code into GAHelper reports. resultStr is
        /// "Success" only when the code equals RestoreSuccess; otherwise it is the code's decimal
        /// text, and some cases replace it with a label such as "TimeOut". Operation types without
        /// a case send nothing. Every report reads ViewModel.ViewData.TransferType, so ViewModel
        /// must be set.
        /// </summary>
        internal virtual void OperateEnded(EnumOperateType_Transfer arg1, RunInfo arg2)
        {
            var code = arg2.Code;
            string resultStr = "Success";
            if (code != (int)EnumErrorType.RestoreSuccess)
            {
                resultStr = code.ToString();
            }
            switch (arg1)
            {
                // Placing the default label first does not change matching; unlisted operations
                // land here and send nothing.
                default:
                    break;
                 // NoData is reported by name; any other non-success code goes out as its number.
                 case EnumOperateType_Transfer.CopyFileFromDeviceToPathWithMakeInfo:
                    if (code == (int)EnumErrorType.NoData)
                    {
                        resultStr = "NoData";
                    }
                    GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104014, resultStr);
                    break;
                case EnumOperateType_Transfer.DeviceHasNotSpace:
                    if (code == (int)EnumErrorType.LowSpaceInSource)
                    {
                        resultStr = "NoSpace";
                    }
                    GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104020, resultStr);
                    break;
                case EnumOperateType_Transfer.RestoreDevice:
                    GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104022, resultStr);
                    break;
                case EnumOperateType_Transfer.BackupDevice:
                    GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104024, resultStr);
                    break;
                case EnumOperateType_Transfer.DevicePreparing:
                    if (code == (int)EnumErrorType.TimeOut)
                    {
                        resultStr = "TimeOut";
                    }
                    GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104027, resultStr);
                    break;
                case EnumOperateType_Transfer.DevicePreparedInfo:
                    // A ScreenLock code sends BP104026 with an empty value and returns at once, so
                    // BP104028 is not sent.
                    if (code == (int)EnumErrorType.ScreenLock)//防止开屏状态报了手机锁屏
                    {
                        GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104026, "");
                        return;
                    }
                    else
                    {
                        if (code == (int)EnumErrorType.TimeOut)
                        {
                            resultStr = "TimeOut";
                        }
                        GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104028, resultStr);
                    }
                    break;
                case EnumOperateType_Transfer.DataTransferProgress:
                    // Success sends nothing. The labels are tried in order: TimeOut wins over a
                    // disconnect stored in ViewData.ResultValue by CheckCurrentDeviceConnect, and
                    // that disconnect wins over DeviceConnectChanged.
                    if (code == (int)EnumErrorType.RestoreSuccess)
                    {
                        break;
                    }
                    if (code == (int)EnumErrorType.TimeOut)
                    {
                        resultStr = "TimeOut";
                    }
                    else if (ViewData.ResultValue == (int)EnumErrorType.DeviceDisconnected)
                    {
                        resultStr = "NotConnect";
                    }
                    else if (code == (int)EnumErrorType.DeviceConnectChanged)
                    {
                        resultStr = "ChangeConnect";
                    }

                    GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104029, resultStr);
                    break;
                case EnumOperateType_Transfer.TransferSigleFileProgress:
                    // Sends the done share as an integer percent. For example, 3 done of 8 gives
                    // 300 / 8 = 37 after integer division. A TotalCount of 0 is replaced by 1, so
                    // nothing divides by zero.
                    GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104030, ((100 * arg2.SucceedOrDoneCount) / Math.Max(arg2.TotalCount, 1)).ToString());
                    break;
                case EnumOperateType_Transfer.OneDataEnd:
                    GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104031, resultStr); 
                    break;
                case EnumOperateType_Transfer.AllTransferSucceed:
                    GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104032, resultStr); 
                    break;
                case EnumOperateType_Transfer.CheckedRepairFiles:
                    GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104033, resultStr);                    
                    break;
                case EnumOperateType_Transfer.NovirusProcessPath:
                    GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType,GAHelper.BP104034, "");                    
                    break;
                case EnumOperateType_Transfer.RestoreWhatsappFailed:
                case EnumOperateType_Transfer.BackupRestoreFailed:
                    // Sends the basic report first: BP104050 for RestoreWhatsappFailed and
                    // BP105052 for BackupRestoreFailed. A decrypt report may follow.
                    GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, arg1 == EnumOperateType_Transfer.RestoreWhatsappFailed ? GAHelper.BP104050 : GAHelper.BP105052, resultStr);
                    // Locking ViewData makes the read, report and clearing of DecryptVerifyType
                    // and PendingVerifyTypes one step for any other code that locks the same
                    // object.
                    lock (ViewData)
                    {
                        string verifyType = ViewData.DecryptVerifyType; // 不为空，一定是要报的结果
                        // A verify type is reported only while it is still pending. Removing it
                        // after the report means each pending type is sent at most once.
                        if (!string.IsNullOrEmpty(verifyType) && ViewData.PendingVerifyTypes.Contains(verifyType))
                        {
                            // Only Transfer and Backup runs send this report; for other runs the
                            // verify type is still cleared below.
                            if (SocialAppsHelper.CurrentFunType == FunctionTypes.Transfer || SocialAppsHelper.CurrentFunType == FunctionTypes.Backup)
                            {
                                int innerCode = code;
                                // While a stop is in progress the result counts as StopOperation
                                // whatever the code. A StopOperation code without IsStopping is
                                // reported as ProcessingDecrypt instead.
                                if (ViewData.IsStopping)
                                {
                                    innerCode = (int)EnumErrorType.StopOperation;
                                }
                                else if (code == (int)EnumErrorType.StopOperation)//停止等
                                {
                                    innerCode = (int)EnumErrorType.ProcessingDecrypt;
                                }
                                var tfType = SocialAppsHelper.CurrentFunType;
                                var coreFuncName = SocialAppsHelper.GetAppCoreFuncName();
                                // With an Unknow core function name nothing is sent and the type
                                // stays pending, although DecryptVerifyType is still cleared.
                                if (coreFuncName != EnumCoreFuncNameType.Unknow)
                                {
                                    // Label3 joins an outcome and a detail: a stop gives
                                    // Stop_Null, success gives Suc_Null, and any other code gives
                                    // Fail_ followed by the code in invariant digits.
                                    string successStr = innerCode switch
                                    {
                                        (int)EnumErrorType.StopOperation => "Stop",
                                        (int)EnumErrorType.RestoreSuccess => "Suc",
                                        _ => "Fail",
                                    };
                                    string detailCode = innerCode switch
                                    {
                                        (int)EnumErrorType.RestoreSuccess or (int)EnumErrorType.StopOperation => "Null",
                                        _ => innerCode.ToString(CultureInfo.InvariantCulture),
                                    };
                                    var dict = new Dictionary<string, string>
                                    {
                                        { "Label1", verifyType },
                                        { "Label2", tfType == FunctionTypes.Transfer ? "Transfer" : "Backup" },
                                        { "Label3", successStr+"_"+detailCode },
                                    };
                                    GAHelper.CoreFuncReportAsyn(EnumCategoryType.Restore, coreFuncName, EnumActionType.Decrypt, dict, "");
                                    ViewData.PendingVerifyTypes.Remove(verifyType);
                                }
                            }
                        }
                        // Cleared on every pass through this branch, whether or not a report went
                        // out, so a later failure event does not reuse the same verify type.
                        ViewData.DecryptVerifyType = null;
                    }
                    break;
                case EnumOperateType_Transfer.BackupDeviceStart:
                    // ScreenLock and TrustError share BP104041 with an empty value. Other codes go
                    // to BP104042, with TimeOut reported by name.
                    if (code == (int)EnumErrorType.ScreenLock || code == (int)EnumErrorType.TrustError)
                    {
                        GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104041, "");
                    }
                    else
                    {
                        if (code == (int)EnumErrorType.TimeOut)
                        {
                            resultStr = "TimeOut";
                        }
                        GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104042, resultStr);
                    }
                    break;
                case EnumOperateType_Transfer.StartRestoreDevice:
                    // Same order as DataTransferProgress: success sends nothing, then TimeOut, a
                    // stored disconnect and DeviceConnectChanged are tried in turn, and the result
                    // goes to BP104043.
                    if (code == (int)EnumErrorType.RestoreSuccess)
                    {
                        break;
                    }
                    else if (code == (int)EnumErrorType.TimeOut)
                    {
                        resultStr = "TimeOut";
                    }
                    else if (ViewData.ResultValue == (int)EnumErrorType.DeviceDisconnected)
                    {
                        resultStr = "NotConnect";
                    }
                    else if (code == (int)EnumErrorType.DeviceConnectChanged)
                    {
                        resultStr = "ChangeConnect";
                    }

                    GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104043, resultStr);
                    break;
                case EnumOperateType_Transfer.Device_Restore_Transfer:
                case EnumOperateType_Transfer.Device_Restore_Complete:
                case EnumOperateType_Transfer.Device_Restore_Progress:

                    // Success sends the done percent, computed as for TransferSigleFileProgress.
                    // TrustError shares BP104041 with BackupDeviceStart. Everything else goes to
                    // BP104042.
                    if (code == (int)EnumErrorType.RestoreSuccess)
                    {
                        GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104044, ((100 * arg2.SucceedOrDoneCount) / Math.Max(arg2.TotalCount, 1)).ToString());
                    }
                    else if (code == (int)EnumErrorType.TrustError)
                    {
                        GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104041, "");
                    }
                    else
                    {
                        if (code == (int)EnumErrorType.TimeOut)
                        {
                            resultStr = "TimeOut";
                        }
                        GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104042, resultStr);
                    }
                    break;
                case EnumOperateType_Transfer.AndriodTakeOver:
                    GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104013, resultStr);
                    break;
                case EnumOperateType_Transfer.UploadFileError:
                    GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104056, resultStr);
                    break;
                case EnumOperateType_Transfer.DownloadFileFailed:
                    GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104058, resultStr);
                    break;
                case EnumOperateType_Transfer.AppMigration:
                    // This case and the next two send only on failure, and always with an empty
                    // value.
                    if (code == (int)EnumErrorType.RestoreSuccess)
                    {
                        break;
                    }
                    GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104068, "");
                    break;
                case EnumOperateType_Transfer.DownloadPackage:
                    if (code == (int)EnumErrorType.RestoreSuccess)
                    {
                        break;
                    }
                    GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104069, "");
                    break;
                case EnumOperateType_Transfer.FileTransferLongSpace:
                    if (code == (int)EnumErrorType.RestoreSuccess)
                    {
                        break;
                    }
                    GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104077, "");
                    break;
                case EnumOperateType_Transfer.RestoreChatFailed:
                    // Any non-success code is reported as "fail" instead of its number.
                    if (code != (int)EnumErrorType.RestoreSuccess)
                    {
                        resultStr = "fail";
                    }
                    GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104078, resultStr);
                    break;
                case EnumOperateType_Transfer.DecryptPreparedInfo:
                    // Shares BP104028 with DevicePreparedInfo but has no ScreenLock shortcut.
                    if (code == (int)EnumErrorType.TimeOut)
                    {
                        resultStr = "TimeOut";
                    }
                    GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104028, resultStr);
                    break;
                case EnumOperateType_Transfer.DownloadCloudData:
                    // Only int.MaxValue is reported as NoSpace; every other code, success
                    // included, becomes GetDataError.
                    if (code == int.MaxValue)
                    {
                        resultStr = "NoSpace";
                    }
                    else
                    {
                        resultStr = "GetDataError";
                    }
                    GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP105043, resultStr);
                    break;
                case EnumOperateType_Transfer.GetCloudDataList:
                    // Only -5 and the range -4 to -1 get labels; any other code keeps "Success" or
                    // its number. Both cloud cases report under BP105043.
                    if (code == -5)
                    {
                        resultStr = "NullData";
                    }
                    else if (code >= -4 && code <= -1)
                    {
                        resultStr = "NetError";
                    }
                    GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP105043, resultStr);
                    break;
                case EnumOperateType_Transfer.RecorveyChatHistory:
                    // A NoSpaceError code sends BP104083 and then BP104082, both with NoSpace; any
                    // other code sends only BP104082.
                    if (code == (int)EnumErrorType.NoSpaceError)
                    {
                        resultStr = "NoSpace";
                        GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104083, resultStr);
                    }
                    GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104082, resultStr);
                    break;
                case EnumOperateType_Transfer.DecryptBackupError:
                    GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP105054, resultStr);
                    break;
            }
        }

        /// <summary>
        /// Only stores the code and run info in the protected fields below, where derived helpers
        /// can read them; nothing is shown at this level.
        /// </summary>
        internal virtual void ShowErrorResultView(int iresult,RunInfo arg2)
        {
            this._resultValue = iresult;
            this._resultInfo = arg2;
        }

        protected int _resultValue;
        protected RunInfo _resultInfo; 

        internal virtual void ShowProgressSuccess(RunInfo arg2)
        {
        }

        internal virtual void ShowSuccessView()
        {

        }
    }
}
