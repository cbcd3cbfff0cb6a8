/*
 * Drives the step display of a transfer from an Android source to an iOS target, using five
 * progress entries: back up the source (0), get its data (1), verify the account or key (2),
 * generate restore data (3) and restore to the target (4). StartRun shows a backup view for the
 * first device. Picking a backup file runs a check of its extension against the app variant, which
 * may show a message box and stop. Otherwise it writes the file's paths, size and time into
 * ViewData and starts the view model. Later progress, error and success callbacks switch on
 * CurrentTransferView.CurrentOperate, so each operation value maps to one step index.
 */
using ICareFone.ViewModel;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewDataItemModels;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.Resources;
using iCareFone4SocialApp.Views.Transfer;
using System;
using System.Collections.Generic;
using System.IO;
using TS.Common.Helper;
using TS.ControlLib.Dialogs;
using TS.ControlLib.Enums;
using TS.Foundation.Data;
using TS.Foundation.Enums;


namespace iCareFone4SocialApp.Helpers.TransferHelper
{
    public class AndToIosViewHelper : KeyViewerHelperBase
    {
        // The seven steps of the merge transfers' progress.
        protected const int STEP_COUNT7 = 7, STEP_INDEX0 = 0, STEP_INDEX1 = 1, STEP_INDEX2 = 2, STEP_INDEX3 = 3, STEP_INDEX4 = 4, STEP_INDEX5 = 5, STEP_INDEX6 = 6;

        /// <summary>
        /// Attachment type view made when iOS-to-Android WhatsApp conversion succeeds; its action
        /// asks the view model to move on to LINE file transferring.
        /// </summary>
        protected TransferAttachmentDataTypeView dataTypeView;

        /// <summary>
        /// Kept after StartRun so OperateChanged can show the same backup view again when WhatsApp
        /// install events arrive.
        /// </summary>
        protected BackupAndroidView _androidBackupView;

        public override void InitViewData(AppBaseViewModel<iCareFone4SocialApp.ViewDataModels.TransferViewData> viewModel)
        {
            // Five entries, matching indices 0 to 4 used by UpdateUI, OperateChanged,
            // UpdateProgress and ShowErrorResultView; any index passed there must stay below this
            // count.
            InitProgressAndViewModel(viewModel, 5);
        }

        internal override void UpdateUI()
        {
            // Captions are filled only when the entries exist, so calling this before InitViewData
            // does nothing to ProgressInfos.
            if (ViewData.ProgressInfos.Count > 0)
            {
                string Note_1 = AppViewHelper.GetAppResourceStr("note_1");
                string Note_2 = AppViewHelper.GetAppResourceStr("note_2");
                SetProgressInfoResource(0, "backup_whatsapp_data_source_device", new List<string>(), "backuping_whatsapp_data_source_device");//进度-> 正在备份源设备WhatsApp数据……
                SetProgressInfoResource(1, "get_android_source_device_data", new List<string>{ Note_1,Note_2 }, "getting_WhatsApp_data_from_android_source_device");//进度->正在从源设备获取WhatsApp数据…
                // Step 2 gets a single space as its running text.
                SetProgressInfoResource(2, "verify_whatsApp_backup_account", new List<string>{Note_1,Note_2}," ");
                SetProgressInfoResource(3, "generate_restored_data", new List<string> { Note_1, Note_2 }, AppViewHelper.GetAppResourceStr("generating_restore_data")); //进度-> 正在生成恢复数据……
                SetProgressInfoResource(4, "restore_to_the_target_device", new List<string>{Note_1,Note_2}, "restoring_to_target_device");//进度-> 正在还原WhatsApp数据到目标设备
            }
            ViewData.VerifyPhoneDescriptString = string.Format(AppViewHelper.GetAppResourceStr("Android_to_ios_verify_WhatsApp_account"));//从{0}还原数据到{1}需要输入源设备WhatsApp账号绑定手机号码
            
            // The key description is set only for standard WhatsApp; for other variants
            // KeyDescriptString keeps whatever value it had.
            if (SocialAppsHelper.IsWhatsApp)
            {
                ViewData.KeyDescriptString = string.Format(AppViewHelper.GetAppResourceStr("The_key_verification_is_only_available_if_you_enab"));
            }
        }

        internal override void StartRun()
        {
            // The backup view is bound to the source device (DeviceID1) and the transfer type, and
            // is shown at step 0 without the last flag set.
            _androidBackupView = new BackupAndroidView(ViewData.DeviceID1, ViewModel.ViewData.TransferType);
            ChangeProgress(0, ViewData.DeviceID1, _androidBackupView, false);
            // Selecting a file in the backup view calls SelectedCryptFileEvent, which checks the
            // file and starts the transfer.
            _androidBackupView.ActionSelectedCryptFile = new Action<FileModel>(SelectedCryptFileEvent);
        }
        //选中的crypt文件
        protected void SelectedCryptFileEvent(FileModel obj)
        {
            // True for WhatsApp and WhatsApp Business and false for any other variant; it decides
            // whether a file that is not crypt12 or crypt14 may go on.
            bool isBackupCrypt15 = false;
            if (SocialAppsHelper.IsWhatsApp)
            {
                isBackupCrypt15 = true;
            }
            else if(SocialAppsHelper.IsWhatsAppBusiness)
            {
                isBackupCrypt15 = true;
            }
            // Fallback extension used only if GetExtension throws; the warning is logged and the
            // check below then treats the file as crypt12.
            string crypt12Name = ".crypt12";
            try
            {
                crypt12Name = System.IO.Path.GetExtension(obj.FilePath);
            }
            catch
            {
                TS.Common.Helper.LogHelper.Warn("Path.GetExtension exceptionally，FilePath:" + obj.FilePath);
            }
            // An extension such as ".crypt15", or an empty one from a path with no extension,
            // enters this branch.
            if (!crypt12Name.Equals(".crypt12") && !crypt12Name.Equals(".crypt14"))
            {
                // For variants other than WhatsApp and WhatsApp Business, such a file is refused:
                // a one-button warning with a help link is shown, nothing is recorded and the view
                // model is not started.
                if (!isBackupCrypt15)
                {                  
                    var msgContent = string.Format(AppViewHelper.GetAppResourceStr("The_end_to_end_encrypted_backup_is_not_supported_b"), "");
                    if (SocialAppsHelper.IsGBWhatsApp)
                    {
                        msgContent = string.Format(AppViewHelper.GetAppResourceStr("You_ve_enabled_end_to_end_encryption_we_cannot_bac"), "");
                    }
                    string link = AppViewHelper.GetAppResourceStr("How_to_turn_off_");
                    TSMessageBox.ShowOneButtonMessageBox(msgContent, AppViewHelper.GetAppResourceStr("ok_button"), "",
                        "", link, link, "", () =>
                        {
                            CBSHelper.JumpUserDefineLink("WhatsAppTurnOffEncryptedBackups");
                        }, TS.ControlLib.Enums.EnumMessageImage.Warning);
                    return;
                }
                else
                {
                     // For WhatsApp or WhatsApp Business the file is accepted and flagged, so
                     // ViewData carries the newer backup format into the transfer.
                     ViewData.IsBackupCrypt15 = true;
                }
            }
            else
            {
              
                // A crypt12 or crypt14 file on WhatsApp or WhatsApp Business asks the user to back
                // up again, except when the transfer type is the Android-to-Android one.
                if (isBackupCrypt15 && ViewData.TransferType != "WATransfer_AtoA")
                {

                    string msgContent = string.Format(AppViewHelper.GetAppResourceStr("backup_not_detected_as_64_bit_encryption_please_back_up_again"), "");
                    var link = AppViewHelper.GetAppResourceStr("how_do_i_enable_it");
                    var messBoxResult = TSMessageBox.ShowTwoButtonMessageBox(msgContent, AppViewHelper.GetAppResourceStr("ok_button"), AppViewHelper.GetAppResourceStr("do_not_enable_direct_transfer"), EnumMessageImage.Information, "", "", link, link, "", () =>
                    {
                        CBSHelper.JumpUserDefineLink("Whatsapp64key");
                    });
                    // Closing the box or pressing either OK button cancels the selection; only the
                    // other button goes on with the old-format file.
                    if (messBoxResult == EnumMessageButton.None || messBoxResult == EnumMessageButton.OK || messBoxResult == EnumMessageButton.OKRed)
                    {
                        return;
                    }
                }
            }

            // The local name is the file time in yyyy-MM-dd-HHmmss form plus the real extension,
            // so a crypt14 backup becomes "<time>.crypt14" inside AndroidEncryptfolder.
            var filename = $"{obj.FileTime.ToString("yyyy-MM-dd-HHmmss")}{crypt12Name}";
            var crptFileNameFull = Path.Combine(ViewData.AndroidEncryptfolder, filename);
            // DeviceCrypt12FilePath keeps the path on the device, while Crypt12FilePath is the
            // local target built above; both are set before the run starts.
            ViewData.DeviceCrypt12FilePath = obj.FilePath;
            ViewData.SourceBackupSize = obj.FileSize;
            ViewData.Crypt12FilePath = crptFileNameFull;
            ViewData.AndroidBackupTimeStamp = obj.FileTimeStamp;
            TS.Common.Helper.LogHelper.WriteLog($"Selected Android Crypt12 DataBase Info:path={obj.FilePath},filesize={obj.FileSize}({obj.FileSize.ToStorage()}),datetime={obj.FileTime},crypt12FileName={filename}");
            // Starts the view model on the current view for the source device, after every
            // ViewData field above has been set.
            StartRunViewModelOnView(CurrentTransferView, ViewData.DeviceID1);
        }


        internal override void OperateChanged(VMArg<object, bool> arg2)
        {
            // Each operation moves the highlighted step: install events go back to the backup view
            // at step 0, backup stages go to 1, key, code and account checks to 2, conversion to
            // 3, and the WhatsApp restore to 4.
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.DeviceChanged:
                    OnChangedDeviceid(arg2.ParaObj as string);
                    break;
                case EnumOperateType_Transfer.InstalledWhatsApp_Complete:
                case EnumOperateType_Transfer.InstallingWhatsApp_Android:
                    ChangeProgress(0, ViewData.DeviceID1, _androidBackupView, false);
                    break;
                case EnumOperateType_Transfer.BackupReady_Android:
                case EnumOperateType_Transfer.BackupProgress: 
                case EnumOperateType_Transfer.BackupProgress_LINE_Android:
                case EnumOperateType_Transfer.BackupProgress_Android:
                    ChangeProgress(1, ViewData.DeviceID1, GetAnimationView());
                    break;
                case EnumOperateType_Transfer.FoundBackup_Android:
                case EnumOperateType_Transfer.NotFoundBackups_Android:
                case EnumOperateType_Transfer.WhatsApp_General_AccountChanged_Android_to_IOS:
                case EnumOperateType_Transfer.VerificationCode_LINE_Android_to_IOS:
                case EnumOperateType_Transfer.WhatsApp_General_AccountChanged_IOS_to_Android:
                case EnumOperateType_Transfer.ConvertToSendBackup_LINEChatsOnly_IOS_to_Android:
                case EnumOperateType_Transfer.VerificationCode_WhatsApp_Android_to_IOS:
                case EnumOperateType_Transfer.EndToEndKey_Verify:
                case EnumOperateType_Transfer.EndToEndKey_VerifyFailed:
                case EnumOperateType_Transfer.EndToEndPassword_Verify:
                case EnumOperateType_Transfer.EndToEndPassword_VerifyFailed:
                    // Steps 2 and 3 pass no device ID, except LINE file transfer at step 3, which
                    // passes the target (DeviceID2).
                    ChangeProgress(2, null, GetKeyView());
                    break;
                case EnumOperateType_Transfer.WhatsApp_AccountChanged_Android_to_IOS:
                case EnumOperateType_Transfer.Transfering_Ready:
                case EnumOperateType_Transfer.ConvertToSendBackup_LINEChatsOnly_Android_to_Ios://（只限LINE聊天记录）
                case EnumOperateType_Transfer.ConvertToSendBackup_IosToAndroid_WhatsApp:
                    ChangeProgress(3, null, GetAnimationView());
                    break;
                case EnumOperateType_Transfer.FileTransferring_LINE_Android_to_Ios:
                    ChangeProgress(3, ViewData.DeviceID2, GetAnimationView());
                    break;
                case EnumOperateType_Transfer.Transfering_AndroidToIOS_WhatsApp:
                    ChangeProgress(4, ViewData.DeviceID2, GetAnimationView());
                    break;
                default:
                    break;
            }
            // Runs after the step change for every operation, including ones the switch ignores,
            // against the device the current view reports.
            CheckCurrentDeviceConnect(arg2, CurrentTransferView.CurrentDeviceID);//检查设备
        }
        internal override void UpdateProgress(double percent, RunInfo arg)
        {
            // Only these operations update a bar; any other operation leaves the progress values
            // unchanged.
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.Transfering_AndroidToIOS_WhatsApp:
                    ViewData.ProgressInfos[4].Progress = AppViewHelper.FormattedProgress(percent);
                    break;
                case EnumOperateType_Transfer.BackupProgress:
                case EnumOperateType_Transfer.BackupProgress_Android:
                    // Backup and LINE conversion progress is built from RunInfo, whereas the
                    // WhatsApp restore and conversion use the raw percent.
                    ViewData.ProgressInfos[1].Progress = AppViewHelper.FormattedRunInfoProgress(arg);
                    break;
                case EnumOperateType_Transfer.ConvertToSendBackup_IosToAndroid_WhatsApp:
                    ViewData.ProgressInfos[3].Progress = AppViewHelper.FormattedProgress(percent);
                    break;
                case EnumOperateType_Transfer.ConvertToSendBackup_LINEChatsOnly_Android_to_Ios://（只限LINE聊天记录）
                    ViewData.ProgressInfos[3].Progress = AppViewHelper.FormattedRunInfoProgress(arg);
                    break;
               
                default:
                    break;
            }
        }

        internal override void ShowErrorResultView(int iresult, RunInfo arg2)
        {
            // Base handling runs first, then the failed step is marked and, for most stages, the
            // view shows an error result with an optional retry action.
            base.ShowErrorResultView(iresult, arg2);
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.BackupReady_Android:
                case EnumOperateType_Transfer.BackupProgress:
                case EnumOperateType_Transfer.BackupProgress_LINE_Android:
                case EnumOperateType_Transfer.BackupProgress_Android:
                    SetCurrentErrorProgress(1);
                    // A backup failure offers a retry that runs the start again from the backup
                    // view.
                    CurrentTransferView.ShowErrorResultView(actRetryStartRun, funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.ConvertToSendBackup_LINEChatsOnly_Android_to_Ios://（只限LINE聊天记录）
                case EnumOperateType_Transfer.ConvertToSendBackup_IosToAndroid_WhatsApp:
                case EnumOperateType_Transfer.Transfering_Ready:
                case EnumOperateType_Transfer.WhatsApp_AccountChanged_Android_to_IOS:
                    SetCurrentErrorProgress(3);
                    // Conversion and transfer-ready failures show a result with no retry action.
                    CurrentTransferView.ShowErrorResultView(null, funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.FileTransferring_LINE_Android_to_Ios:
                    SetCurrentErrorProgress(3);
                    CurrentTransferView.ShowErrorResultView(actRetryConvert, funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.Transfering_AndroidToIOS_WhatsApp:
                    SetCurrentErrorProgress(4);
                    // Retrying a failed WhatsApp restore shows the logon prompt at step 4 again
                    // instead of restarting.
                    CurrentTransferView.ShowErrorResultView(new Action<object>(o => { ShowPromtLogon(4); }), funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.FoundBackup_Android:
                case EnumOperateType_Transfer.NotFoundBackups_Android:
                case EnumOperateType_Transfer.WhatsApp_General_AccountChanged_Android_to_IOS:
                case EnumOperateType_Transfer.VerificationCode_LINE_Android_to_IOS:
                case EnumOperateType_Transfer.WhatsApp_General_AccountChanged_IOS_to_Android:
                case EnumOperateType_Transfer.ConvertToSendBackup_LINEChatsOnly_IOS_to_Android:
                case EnumOperateType_Transfer.VerificationCode_WhatsApp_Android_to_IOS:
                case EnumOperateType_Transfer.EndToEndKey_Verify:
                case EnumOperateType_Transfer.EndToEndKey_VerifyFailed:
                case EnumOperateType_Transfer.EndToEndPassword_Verify:
                case EnumOperateType_Transfer.EndToEndPassword_VerifyFailed:
                    // Permission denied and the two cancel results leave step 2 unmarked, so a
                    // user cancel is not shown as a failed step; no error result view is opened
                    // here for these stages.
                    if (iresult != Convert.ToInt32(BizExceptionType.PermissionDenied) && iresult != (int)BizExceptionType.CancelRestore && iresult != (int)BizExceptionType.CancelBackupWhileTransfering)
                        SetCurrentErrorProgress(2);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Runs only the base error handling, without marking a step or showing the step-specific
        /// result view.
        /// </summary>
        public virtual void ShowErrorResultViewEx(int iresult, RunInfo arg2)
        {
            base.ShowErrorResultView(iresult, arg2);
        }
        internal override void ShowProgressSuccess(RunInfo arg2)
        {
            // Base handling runs before the step-specific follow-up.
            base.ShowProgressSuccess(arg2);
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.ConvertToSendBackup_IosToAndroid_WhatsApp:
                    dataTypeView = new TransferAttachmentDataTypeView(ViewModel, new Action(() =>
                    {
                        (ViewModel as TransferAndToIosViewMode<iCareFone4SocialApp.ViewDataModels.TransferViewData>).UpdateFiles(EnumOperateType_Transfer.FileTransferring_LINE_Android_to_Ios);
                    }));
                    // Shows the LINE logon prompt at step 3 with the attachment type view; its
                    // action later switches the view model to LINE file transferring.
                    ShowLINEPromtLogon(3, dataTypeView);
                    break;
                case EnumOperateType_Transfer.ConvertToSendBackup_LINEChatsOnly_Android_to_Ios://（只限LINE聊天记录）
                    // After LINE chats-only conversion, the logon prompt moves to the restore
                    // step.
                    ShowPromtLogon(4);
                    break;
                default:
                    break;
            }
        }     
    }
}
