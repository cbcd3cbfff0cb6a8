/*
 * Drives the step-by-step screen for an end-to-end encrypted WhatsApp transfer from an Android
 * source to a target device, across five progress steps. The view model reports each operation
 * change, progress tick, failure and success through the overrides here, and each override
 * switches on CurrentTransferView.CurrentOperate to pick the step index, device, view and retry
 * action. StartRun opens step 0 and wires the encrypted-backup view so that choosing a backup file
 * stores its paths in ViewData and resumes the run. isFirstDecryptDBFail carries state between
 * decrypt failures. A full restart repeats InitViewData, UpdateUI, StartRun, then ViewModel.Reset,
 * in that order.
 */
using ICareFone.ViewModel;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.ViewDataItemModels;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.ViewDataModels;
using iCareFone4SocialApp.Views.EncryptBackup;
using iCareFone4SocialApp.Views.Transfer;
using System;
using System.Collections.Generic;
using TS.ControlLib.Dialogs;
using TS.ControlLib.Enums;
using TS.ControlLib.Helpers;
using TS.Foundation.Data;
using TS.Common.Helper;
using System.IO;
using System.Windows;
using TS.ControlLib.Controls;
using ICareFone.ViewModel.IViewModel;

namespace iCareFone4SocialApp.Helpers.TransferHelper
{
    public class EndToEndAndToIosViewHelper : EndToEndKeyViewHelper
    {
        /// <summary>
        /// Attachment-type picker created when the first database rebuild succeeds; it is kept in
        /// this field and replaced on every such success.
        /// </summary>
        protected TransferAttachmentDataTypeView dataTypeView = null;

        public override void InitViewData(AppBaseViewModel<TransferViewData> viewModel)
        {
            // Creates five progress steps, indexed 0 to 4; UpdateUI, UpdateProgress and the error
            // handler all address ProgressInfos by these indexes.
            InitProgressAndViewModel(viewModel, 5);
        }

        /// <summary>
        /// Starts true, so the first decrypt failure only marks the step as failed and flips this
        /// to false; later failures ask whether to re-enter the key or back up again. Only the
        /// back-up-again choice sets it back to true.
        /// </summary>
        protected  bool isFirstDecryptDBFail = true;

        internal override void UpdateUI()
        {
            // Skipped when InitViewData has created no steps; otherwise indexes 0 to 4 must exist.
            // Step 0 gets no notes and a blank description, and steps 1 to 4 share the same two
            // notes.
            if (ViewData.ProgressInfos.Count > 0)
            {
                string note1 = AppViewHelper.GetAppResourceStr("note_1");
                string note2 = AppViewHelper.GetAppResourceStr("note_2");
                SetProgressInfoResource(0, "create_whatsApp_backup", new List<string>(), " ");
                SetProgressInfoResource(1, "get_android_source_device_data", new List<string> { note1, note2 }, "getting_WhatsApp_data_from_android_source_device");
                SetProgressInfoResource(2, "verify_whatsApp_backup_account", new List<string> { note1, note2 }, " ");
                SetProgressInfoResource(3, "generate_restored_data", new List<string> { note1, note2 }, AppViewHelper.GetAppResourceStr("generating_restore_data"));
                SetProgressInfoResource(4, "restore_to_the_target_device", new List<string> { note1, note2 }, "restoring_to_target_device");
            }

        }

        protected void GetCryptFileFinishEvent(FileModel obj)
        {
            // The local name is the backup's timestamp in yyyy-MM-dd-HHmmss form plus the source
            // file's extension, so two backups get different names unless they are stamped in the
            // same second.
            string fileName = obj.FileTime.ToString("yyyy-MM-dd-HHmmss") + Path.GetExtension(obj.FilePath);
            string destPath = Path.Combine(ViewData.AndroidEncryptfolder, fileName);

            // The device-side path, the size and the local destination are stored before the run
            // resumes, because later steps read them from ViewData.
            ViewData.DeviceCrypt12FilePath = obj.FilePath;
            ViewData.SourceBackupSize = obj.FileSize;
            ViewData.Crypt12FilePath = destPath;


            LogHelper.WriteLog($"Get Android Crypt15 DataBase Info:path={obj.FilePath},filesize={obj.FileSize}({obj.FileSize.ToStorage()}),datetime={obj.FileTime},crypt15FileName={fileName}");

            // Resumes the view model on the current view for the source device.
            StartRunViewModelOnView(CurrentTransferView, ViewData.DeviceID1);
        }

        internal override void StartRun()
        {
            // Shows the check-backup view at step 0, then hooks the encrypted-backup view so that
            // choosing a file ends in GetCryptFileFinishEvent; the plain assignment replaces any
            // handler set by an earlier StartRun.
            ChangeProgress(0,ViewData.DeviceID1, GetEndToEndCheckBackupView(), false);
            GetEndToEndOnEncryptBackupView().ActionGetCryptFileFinish = GetCryptFileFinishEvent;
        }

        internal override void OperateChanged(VMArg<object, bool> arg2)
        {
            // Maps each operation to its step index, device, view and final flag; every step that
            // shows the animation view passes true. Operations not listed change nothing here, but
            // the device connection check below runs for all of them.
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.start_backup_whatsapp:
                    OnChangedDeviceid(arg2.ParaObj as string);
                    break;
                case EnumOperateType_Transfer.start_step_1_backup_update:
                    ChangeProgress(0,ViewData.DeviceID1, GetEndToEndCheckBackupView(), false);
                    break;
                case EnumOperateType_Transfer.start_step_2_backup_update:
                    ChangeProgress(0, ViewData.DeviceID1, GetEndToEndOffEncryptBackupView(), false);
                    break;
                case EnumOperateType_Transfer.start_step_4_backup_update:
                case EnumOperateType_Transfer.start_step_5_backup_update:
                    ChangeProgress(0, ViewData.DeviceID1, GetEndToEndOCRKeyView(), false);
                    break;
                case EnumOperateType_Transfer.start_step_6_backup_update:
                    ChangeProgress(0, ViewData.DeviceID1, GetEndToEndOnEncryptBackupView(), false);
                    break;
                case EnumOperateType_Transfer.start_get_wa_offlinekey:
                case EnumOperateType_Transfer.start_backup_download_zip:
                case EnumOperateType_Transfer.start_preoperate_step1_whatsapp:
                case EnumOperateType_Transfer.start_get_key_start:
                    ChangeProgress(1, ViewData.DeviceID1, GetAnimationView(), true);
                    break;
                case EnumOperateType_Transfer.start_wa_recover1:
                case EnumOperateType_Transfer.start_decrypted_wa_data:
                    // Decrypting and rebuilding pass no device, so no device is tied to steps 2
                    // and 3 until restoring moves step 3 onto the second device.
                    ChangeProgress(2, null, GetEndToEndDecryptView(), false);
                    break;
                case EnumOperateType_Transfer.start_rebulid_db:
                case EnumOperateType_Transfer.start_rebulid_db1:
                    ChangeProgress(3, null, GetAnimationView(), true);
                    break;
                case EnumOperateType_Transfer.start_restore_whatsapp:
                    ChangeProgress(3, ViewData.DeviceID2, GetAnimationView(), true);
                    break;
                case EnumOperateType_Transfer.start_clean_whatsapp:
                    ChangeProgress(4, ViewData.DeviceID2, GetAnimationView(), true);
                    break;
            }
            CheckCurrentDeviceConnect(arg2, CurrentTransferView.CurrentDeviceID);
        }

        internal override void UpdateProgress(double percent, RunInfo arg)
        {
            // Only download, key, rebuild and clean operations report progress. rebuild_db and
            // clean format the raw percent, while the others format from the RunInfo.
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.start_backup_download_zip:
                case EnumOperateType_Transfer.start_get_key_start:
                    ViewData.ProgressInfos[1].Progress = AppViewHelper.FormattedRunInfoProgress(arg);
                    break;
                case EnumOperateType_Transfer.start_rebulid_db:
                    ViewData.ProgressInfos[3].Progress = AppViewHelper.FormattedProgress(percent);
                    break;
                case EnumOperateType_Transfer.start_rebulid_db1:
                    ViewData.ProgressInfos[3].Progress = AppViewHelper.FormattedRunInfoProgress(arg);
                    break;
                case EnumOperateType_Transfer.start_clean_whatsapp:
                    ViewData.ProgressInfos[4].Progress = AppViewHelper.FormattedProgress(percent);
                    break;
            }
        }

        internal override void ShowErrorResultView(int iresult, RunInfo arg2)
        {
            // Base handling runs first for every operation; the current operation then decides
            // which step is marked failed and which retry, if any, the result view offers.
            base.ShowErrorResultView(iresult, arg2);
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.start_step_1_backup_update:
                    // A result of -100 on the first two backup-update steps sends the user to the
                    // key view instead of an error. On step 2, any other code leaves only the base
                    // handling.
                    if (iresult == -100)
                    {
                        ChangeProgress(0,ViewData.DeviceID1, GetEndToEndOCRKeyView(), false);
                        return;
                    }
                    SetCurrentErrorProgress(0);
                    CurrentTransferView.ShowErrorResultView(null, funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.start_step_2_backup_update:
                    if (iresult == -100)
                    {
                        ChangeProgress(0,ViewData.DeviceID1, GetEndToEndOCRKeyView(), false);
                        return;
                    }
                    break;
                case EnumOperateType_Transfer.start_get_wa_offlinekey:
                case EnumOperateType_Transfer.start_backup_download_zip:
                case EnumOperateType_Transfer.start_preoperate_step1_whatsapp:
                case EnumOperateType_Transfer.start_get_key_start:
                    SetCurrentErrorProgress(1);
                    // Retry here restarts the run through actRetryStartRun; the rebuild errors and
                    // the step 0 errors pass null, so their result view offers no retry action.
                    CurrentTransferView.ShowErrorResultView(actRetryStartRun, funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.start_wa_recover1:
                case EnumOperateType_Transfer.start_decrypted_wa_data:
                    SetCurrentErrorProgress(2);
                    var content = "verification_failed_select_re_backup_or_re_entry";
                    string buttonRight = "enter_it_again";
                    // First failure: the flag is true, so it is set to false and nothing more is
                    // shown. Second failure: the dialog appears. Choosing OK reopens the decrypt
                    // view to re-enter the key and leaves the flag false, so every later failure
                    // asks again. Choosing Cancel (back up again) clears the stored key and image
                    // path, resets the flag and restarts from step 0. Any other result does
                    // nothing.
                    if (!isFirstDecryptDBFail)
                    {
                        GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104100, "");
                        var result = TSMessageBox.ShowTwoButtonMessageBox(AppViewHelper.GetAppResourceStr(content), AppViewHelper.GetAppResourceStr(buttonRight), AppViewHelper.GetAppResourceStr("back_up_again"), EnumMessageImage.Warning);
                        if (result == EnumMessageButton.OK)
                        {
                            GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104103, "");
                            ChangeProgress(2, null, GetEndToEndDecryptView(), false);
                        }
                        else if (result == EnumMessageButton.Cancel)
                        {
                            GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104102, "");
                            // Same restart sequence as the key view's back-up-again handler; the
                            // data is cleared first so the restarted run begins without the old
                            // key and image path.
                            isFirstDecryptDBFail = true;
                            ViewModel.ViewData.AndroidWAEndToEnd64Key = string.Empty;
                            ViewModel.ViewData.AndroidWAEndToEndImagePath = string.Empty;
                            InitViewData(ViewModel);
                            UpdateUI();
                            StartRun();
                            ViewModel.Reset();
                        }
                    }
                    else
                    {
                        isFirstDecryptDBFail = false;
                    }
                    break;
                case EnumOperateType_Transfer.start_rebulid_db:
                case EnumOperateType_Transfer.start_rebulid_db1:
                    SetCurrentErrorProgress(3);
                    CurrentTransferView.ShowErrorResultView(null, funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.start_restore_whatsapp:
                    SetCurrentErrorProgress(3);
                    // Restore failures keep the error on step 3 and retry through actRetryConvert;
                    // clean failures on step 4 offer a retry that shows the log-on prompt again.
                    CurrentTransferView.ShowErrorResultView(actRetryConvert, funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.start_clean_whatsapp:
                    SetCurrentErrorProgress(4);
                    CurrentTransferView.ShowErrorResultView(new Action<object>(o =>
                    {
                        ShowPromtLogon(4);
                    }), funcGetResultModel);
                    break;
            }
        }

        internal override void ShowProgressSuccess(RunInfo arg2)
        {
            // Success moves the flow forward. Finishing backup update 1 or 2 picks the next view
            // from IsBackupCrypt15: the off-encrypt view when set, the key view otherwise. Step 5
            // goes to the encrypted-backup view, decryption starts the conversion, and each
            // rebuild moves on to its log-on prompt.
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.start_step_1_backup_update:
                case EnumOperateType_Transfer.start_step_2_backup_update:
                    // Clears the tracked device before marking step 0 as working again.
                    OnChangedDeviceid(null);
                    SetCurrentWorkingProgress(0);
                    if (ViewData.IsBackupCrypt15)
                    {
                        ChangeProgress(0,ViewData.DeviceID1, GetEndToEndOffEncryptBackupView(), false);
                    }
                    else
                    {
                        ChangeProgress(0,ViewData.DeviceID1, GetEndToEndOCRKeyView(), false);
                    }
                    break;
                case EnumOperateType_Transfer.start_step_5_backup_update:
                    OnChangedDeviceid(null);
                    SetCurrentWorkingProgress(0);
                    ChangeProgress(0,ViewData.DeviceID1, GetEndToEndOnEncryptBackupView(), false);
                    break;
                case EnumOperateType_Transfer.start_decrypted_wa_data:
                    (ViewModel as INeedConvertViewModel<TransferViewData>).StartConvertData();
                    break;
                case EnumOperateType_Transfer.start_rebulid_db:
                    // Choosing attachment types calls UpdateFiles with the restore operation,
                    // which requires the view model to be a TransferEndToEndAndToIosViewMode.
                    dataTypeView = new TransferAttachmentDataTypeView(ViewModel, () =>
                    {
                        (ViewModel as ICareFone.ViewModel.ViewModels.Apps.TransferEndToEndAndToIosViewMode<TransferViewData>).UpdateFiles(EnumOperateType_Transfer.start_restore_whatsapp);
                    });
                    ShowLINEPromtLogon(3, dataTypeView);
                    break;
                case EnumOperateType_Transfer.start_rebulid_db1:
                    ShowPromtLogon(4);
                    break;
            }
        }


    }
}
