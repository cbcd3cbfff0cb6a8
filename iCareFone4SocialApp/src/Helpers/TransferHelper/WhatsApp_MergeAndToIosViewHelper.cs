/*
 * Turns the transfer view model's operation events into a seven-row progress display with error
 * and retry choices. Each handler picks its row from CurrentTransferView.CurrentOperate rather
 * than from its arguments, so the row depends on which operation is current when the event
 * arrives. InitViewData has to create the entries before UpdateUI labels them or UpdateProgress
 * indexes them. Successes chain the phases: finished decryption starts the merge, the finished
 * merge opens the attachment-type chooser whose callback uploads media, and the Android
 * table-message push leads to the step 6 prompt for the database push.
 */
using ICareFone.ViewModel;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.ViewModels.Apps;
using ICareFone.ViewModel.ViewDataModels;
using System;
using System.Collections.Generic;
using TS.Common;
using TS.Foundation.Data;
using TS.Foundation.Data.Device;
using iCareFone4SocialApp.ViewDataModels;
using iCareFone4SocialApp.Views.Transfer;

namespace iCareFone4SocialApp.Helpers.TransferHelper
{
    /// <summary>
    /// Drives the seven-step Android-to-iPhone merge, with the Android source as DeviceID1 and the
    /// iPhone target as DeviceID2.
    /// </summary>
    public class WhatsApp_MergeAndToIosViewHelper : AndToIosViewHelper
    {
        #region
        public override void InitViewData(AppBaseViewModel<TransferViewData> viewModel)
        {
            // Seven steps, indices 0 to 6; the count and the label table in UpdateUI must stay in
            // step.
            InitProgressAndViewModel(viewModel, STEP_COUNT7);
        }

        /// <summary>
        /// Each call sets all seven labels and the verify description from the current resource
        /// strings, so it can be called again to refresh them.
        /// </summary>
        internal override void UpdateUI()
        {
            // Labels can only be set once InitViewData has created the progress entries.
            if (ViewData.ProgressInfos.Count > 0)
            {
                // The two note strings are fetched once and shared by steps 1 to 6, while step 0
                // gets an empty list and so shows no notes.
                string attention = AppViewHelper.GetAppResourceStr("note_1");
                string tips = AppViewHelper.GetAppResourceStr("note_2");
                // Step 0's label names the source device, matching OperateChanged, which attaches
                // DeviceID1 to the backup rows.
                SetProgressInfoResource(0, "backup_whatsapp_data_source_device", new List<string>(), "backuping_whatsapp_data_source_device");
                SetProgressInfoResource(1, "get_android_source_device_data", new List<string>() { attention, tips }, "getting_WhatsApp_data_from_android_source_device");
                // Step 2's label names the target device, which is why OperateChanged attaches
                // DeviceID2 to this row and raises its trust prompt there.
                SetProgressInfoResource(2, "Get_WhatsApp_data_from_the_target_device", new List<string>() { attention, tips }, "Getting_WhatsApp_data_from_the_target_device");
                // A single space keeps the verify step's running caption blank.
                SetProgressInfoResource(3, "verify_whatsApp_backup_account", new List<string>() { attention, tips }, " ");
                SetProgressInfoResource(4, "generate_restored_data", new List<string>() { attention, tips }, "generating_restore_data");
                SetProgressInfoResource(5, "Merge_WhatsApp_data", new List<string>() { attention, tips }, "Merging_WhatsApp_data");
                SetProgressInfoResource(6, "restore_to_the_target_device", new List<string>() { attention, tips }, "restoring_to_target_device");
            }

            // With no arguments the resource text passes through string.Format unchanged except
            // that doubled braces collapse; a placeholder such as {0} in it would throw a
            // FormatException.
            ViewData.VerifyPhoneDescriptString = string.Format(AppViewHelper.GetAppResourceStr("Android_to_ios_verify_WhatsApp_account"));
        }
        /// <summary>
        /// arg2 is read only for DetectDevice's device id and for the connection check at the end.
        /// </summary>
        internal override void OperateChanged(VMArg<object, bool> arg2)
        {
            EnumOperateType_Transfer operation = CurrentTransferView.CurrentOperate;

            switch (operation)
            {
                // DetectDevice moves no row; it forwards the new device id, and the as cast gives
                // null if ParaObj holds anything other than a string.
                case EnumOperateType_Transfer.DetectDevice:
                    this.OnChangedDeviceid(arg2.ParaObj as string);
                    break;
                case EnumOperateType_Transfer.StartWhatsAppBackupAndroidData:
                case EnumOperateType_Transfer.StartWABAppBackupAndroidData:
                    // Step 0 shows the Android source, DeviceID1; _androidBackupView is assumed to
                    // have been created before this operation arrives.
                    ChangeProgress(STEP_INDEX0, (ViewData as BackupViewData).DeviceID1, _androidBackupView, false);
                    break;
                // Both backup phases, the iOS business backup states included, advance step 1 and
                // name the Android source. Step 0 passes false with the backup view, while these
                // later rows pass true with an animation or key view.
                case EnumOperateType_Transfer.BackupingWhatsAppAndroidData:
                case EnumOperateType_Transfer.BackupingWABDataOnAndroid:
                case EnumOperateType_Transfer.StartWABAppBackupIosData:
                case EnumOperateType_Transfer.BackupingWABDataOniOS:
                    ChangeProgress(STEP_INDEX1, (ViewData as BackupViewData).DeviceID1, GetAnimationView(), true);
                    break;
                case EnumOperateType_Transfer.BackupingWhatsAppIosData:
                    // Step 2 reads from the iPhone target, so the trust prompt targets
                    // DeviceContext2.
                    ChangeProgress(STEP_INDEX2, ViewData.DeviceID2, GetAnimationView(), true);
                    // The as cast yields null when DeviceContext2 is not a DeviceContext, and that
                    // null is what reaches ShowTrustDialogBox.
                    var dc = ViewData.DeviceContext2 as DeviceContext;
                    ShowTrustDialogBox(dc);
                    break;
                // Reading, unpacking, account loading and verification all share step 3, shown
                // with the key view and no device.
                case EnumOperateType_Transfer.ReadingWhatsAppAndroidInfo:
                case EnumOperateType_Transfer.UnzipWABAndroid:
                case EnumOperateType_Transfer.UnzipWABBackup:
                case EnumOperateType_Transfer.WABGetAccountInfo:
                case EnumOperateType_Transfer.WABLoadingUserInfo:
                case EnumOperateType_Transfer.WABLoadingBackpupInfo:
                case EnumOperateType_Transfer.TransferVerify:
                case EnumOperateType_Transfer.TransferVerifyOk:
                case EnumOperateType_Transfer.WABIosVerify:
                case EnumOperateType_Transfer.WABIosVerifyOk:
                case EnumOperateType_Transfer.WABAndroidVerify:
                case EnumOperateType_Transfer.WABAndroidVerifyOk:
                    ChangeProgress(STEP_INDEX3, null, GetKeyView(), true);
                    break;
                case EnumOperateType_Transfer.DecryptionWhatsAppRTETable:
                // IosDecryptionMsgTbl is also counted in this direction's generation step.
                case EnumOperateType_Transfer.IosDecryptionMsgTbl:
                case EnumOperateType_Transfer.IosUpdateMsgTbl:
                    ChangeProgress(STEP_INDEX4, null, GetAnimationView(), true);
                    break;
                // Only IosWABMergeDatabase moves to step 5 in this direction;
                // ContinueMergeAPPDatabase and LINEUploadMergeData reach default and leave the row
                // as it was.
                case EnumOperateType_Transfer.IosWABMergeDatabase:
                    ChangeProgress(STEP_INDEX5, null, GetAnimationView(), true);
                    break;

                // Media pushed to the iPhone names DeviceID2, while the Android table-message push
                // just below names no device.
                case EnumOperateType_Transfer.Ios_PushWhatsAppRTEMediaFiles:
                    ChangeProgress(STEP_INDEX6, ViewData.DeviceID2, GetAnimationView(), true);
                    break;

                case EnumOperateType_Transfer.Android_PushFiles_TableMsgFiles:
                    ChangeProgress(STEP_INDEX6, null, GetAnimationView(), true);
                    break;
                // The database push names DeviceID2, like the media push, and also sits on step 6.
                case EnumOperateType_Transfer.PushDataBase:
                    ChangeProgress(STEP_INDEX6, ViewData.DeviceID2, GetAnimationView(), true);
                    break;
                // Unlisted operations keep the current row but still reach the connection check
                // below.
                default:
                    break;
            }
            // Checked for every operation so a device unplugged mid-step is caught.
            CheckCurrentDeviceConnect(arg2, CurrentTransferView.CurrentDeviceID);
        }
        /// <summary>
        /// ss is not read; only the current operation decides what happens.
        /// </summary>
        internal override void OperateMiddleChanged(object ss)
        {
            EnumOperateType_Transfer operation = CurrentTransferView.CurrentOperate;
            switch (operation)
            {
                case EnumOperateType_Transfer.BackupingWhatsAppIosData:
                    // Closes the trust prompt opened when this operation started.
                    CloseTrustDialog();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Rows are written by fixed index, so the seven entries from InitViewData must exist.
        /// Operations not listed, such as the step 3 states, leave the progress text untouched.
        /// </summary>
        internal override void UpdateProgress(double percent, RunInfo arg)
        {
            var operation = CurrentTransferView.CurrentOperate;
            switch (operation)
            {
                // Both business backup states write to step 1, so whichever device is backing up
                // drives the same row.
                case EnumOperateType_Transfer.BackupingWABDataOnAndroid:
                case EnumOperateType_Transfer.BackupingWABDataOniOS:
                    ViewData.ProgressInfos[STEP_INDEX1].Progress = AppViewHelper.FormattedRunInfoProgress(arg);
                    break;
                // The iOS backup formats the raw percent into step 2, the row OperateChanged
                // opened for it.
                case EnumOperateType_Transfer.BackupingWhatsAppIosData:
                    ViewData.ProgressInfos[STEP_INDEX2].Progress = AppViewHelper.FormattedProgress(percent);
                    break;
                // Only DecryptionWhatsAppRTETable reports into step 4; IosDecryptionMsgTbl and
                // IosUpdateMsgTbl show that row without updating its progress.
                case EnumOperateType_Transfer.DecryptionWhatsAppRTETable:
                    ViewData.ProgressInfos[STEP_INDEX4].Progress = AppViewHelper.FormattedProgress(percent);
                    break;
                // The merge percent goes to step 5, the row that ShowProgressSuccess later uses
                // for the attachment prompt.
                case EnumOperateType_Transfer.IosWABMergeDatabase:
                    ViewData.ProgressInfos[STEP_INDEX5].Progress = AppViewHelper.FormattedProgress(percent);
                    break;
                case EnumOperateType_Transfer.Android_PushFiles_TableMsgFiles:
                    // This push reports through RunInfo, and the database push through percent.
                    ViewData.ProgressInfos[STEP_INDEX6].Progress = AppViewHelper.FormattedRunInfoProgress(arg);
                    break;
                case EnumOperateType_Transfer.PushDataBase:
                    ViewData.ProgressInfos[STEP_INDEX6].Progress = AppViewHelper.FormattedProgress(percent);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The base handling runs before the operation is checked, so it happens for every failure,
        /// unlisted operations included.
        /// </summary>
        internal override void ShowErrorResultView(int iresult, RunInfo arg2)
        {
            ShowErrorResultViewEx(iresult, arg2);

            var operation = CurrentTransferView.CurrentOperate;
            switch (operation)
            {
                // Backup failures on either device mark step 1 and offer actRetryStartRun as the
                // retry.
                case EnumOperateType_Transfer.BackupingWhatsAppAndroidData:
                case EnumOperateType_Transfer.StartWABAppBackupIosData:
                case EnumOperateType_Transfer.BackupingWABDataOnAndroid:
                case EnumOperateType_Transfer.BackupingWABDataOniOS:
                    SetCurrentErrorProgress(1);
                    CurrentTransferView.ShowErrorResultView(actRetryStartRun, funcGetResultModel);
                    break;
                // A failure while reading from the iPhone marks step 2 but offers the same start
                // retry as the backup failures.
                case EnumOperateType_Transfer.BackupingWhatsAppIosData:
                    SetCurrentErrorProgress(2);
                    CurrentTransferView.ShowErrorResultView(actRetryStartRun, funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.ReadingWhatsAppAndroidInfo:
                case EnumOperateType_Transfer.UnzipWABAndroid:
                case EnumOperateType_Transfer.UnzipWABBackup:
                case EnumOperateType_Transfer.WABGetAccountInfo:
                case EnumOperateType_Transfer.WABLoadingUserInfo:
                case EnumOperateType_Transfer.WABLoadingBackpupInfo:
                case EnumOperateType_Transfer.TransferVerify:
                case EnumOperateType_Transfer.TransferVerifyOk:
                case EnumOperateType_Transfer.WABIosVerify:
                case EnumOperateType_Transfer.WABIosVerifyOk:
                case EnumOperateType_Transfer.WABAndroidVerify:
                case EnumOperateType_Transfer.WABAndroidVerifyOk:
                    // The three listed codes fall through to break without marking the step; any
                    // other code marks step 3 and returns at once, showing no error view.
                    if (iresult == 100024 || iresult == 100038 || iresult == 100039) //verify failed
                    { }
                    else
                    {
                        SetCurrentErrorProgress(3);
                        return;
                    }
                    break;
                // Generation failures mark step 4 and pass a null retry, so the error view offers
                // no retry action.
                case EnumOperateType_Transfer.DecryptionWhatsAppRTETable:
                case EnumOperateType_Transfer.IosDecryptionMsgTbl:
                case EnumOperateType_Transfer.IosUpdateMsgTbl:
                    SetCurrentErrorProgress(4);
                    CurrentTransferView.ShowErrorResultView(null, funcGetResultModel);
                    break;
                // Merge failures mark step 5 and retry through actRetryMergeDatabase rather than
                // starting over.
                case EnumOperateType_Transfer.IosWABMergeDatabase:
                    SetCurrentErrorProgress(5);
                    CurrentTransferView.ShowErrorResultView(actRetryMergeDatabase, funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.Ios_PushWhatsAppRTEMediaFiles:
                    // All three push failures mark step 6, but each one offers a different retry.
                    SetCurrentErrorProgress(6);
                    // Retrying media repeats only the iPhone media upload.
                    CurrentTransferView.ShowErrorResultView(new Action<object>((o) =>
                    {
                        (ViewModel as WhatsApp_MergeTransferAndToiOSViewModel<TransferViewData>).UpdateFiles(EnumOperateType_Transfer.Ios_PushWhatsAppRTEMediaFiles);
                    }), funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.PushDataBase:
                    SetCurrentErrorProgress(6);
                    CurrentTransferView.ShowErrorResultView(new Action<object>((o) =>
                    {
                        // A failed database push is retried by showing the step 6 prompt again
                        // rather than pushing directly.
                        ShowPromtLogon(6);
                    }), funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.Android_PushFiles_TableMsgFiles:
                    SetCurrentErrorProgress(6);
                    // No retry for the Android table-message push; the error can only be
                    // dismissed.
                    CurrentTransferView.ShowErrorResultView(null, funcGetResultModel);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Calls the base implementation and adds nothing of its own.
        /// </summary>
        public override void ShowErrorResultViewEx(int iresult, RunInfo arg2)
        {
            base.ShowErrorResultViewEx(iresult, arg2);
        }


        /// <summary>
        /// Each listed success starts the next phase; other successes change nothing here.
        /// </summary>
        internal override void ShowProgressSuccess(RunInfo arg2)
        {
            var operation = CurrentTransferView.CurrentOperate;
            switch (operation)
            {
                // Finishing decryption starts the merge; the cast assumes the view model is the
                // Android-to-iOS merge type.
                case EnumOperateType_Transfer.DecryptionWhatsAppRTETable:
                    (ViewModel as WhatsApp_MergeTransferAndToiOSViewModel<TransferViewData>).StartMergeDatabase();
                    break;
                case EnumOperateType_Transfer.IosWABMergeDatabase:
                    // Once the merge ends, the user picks attachment types, and the callback
                    // uploads media to the iPhone.
                    dataTypeView = new TransferAttachmentDataTypeView(ViewModel, () =>
                    {
                        (ViewModel as WhatsApp_MergeTransferAndToiOSViewModel<TransferViewData>).UpdateFiles(EnumOperateType_Transfer.Ios_PushWhatsAppRTEMediaFiles);
                    });
                    // Unlike the business flow, the prompt sits on step 5, the merge row.
                    ShowLINEPromtLogon(STEP_INDEX5, dataTypeView);
                    break;
                case EnumOperateType_Transfer.Android_PushFiles_TableMsgFiles:
                    // After the Android table messages are pushed, the step 6 prompt leads on to
                    // the database push.
                    ShowPromtLogon(6);
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
