/*
 * Drives the seven-step progress screen of a WhatsApp Business merge transfer by mapping the
 * transfer view's current operation onto a step index. InitViewData creates the seven entries,
 * UpdateUI fills in their texts, and StartRun puts the Android backup view on the first step.
 * OperateChanged, UpdateProgress, ShowErrorResultView and ShowProgressSuccess each switch on
 * CurrentTransferView.CurrentOperate to move to a step, update it, mark it failed or start the
 * next stage. The same groups of operations recur in these switches, so a new operation has to be
 * added to each one for progress, errors and retries to stay aligned.
 */
using ICareFone.ViewModel;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.IViewModel;
using ICareFone.ViewModel.ViewModels.Apps;
using ICareFone.ViewModel.ViewDataModels;
using System;
using System.Collections.Generic;
using ICareFone.ViewModel.ViewDataItemModels;
using TS.Common;
using TS.Foundation.Data;
using TS.Foundation.Data.Device;
using iCareFone4SocialApp.ViewDataModels;
using iCareFone4SocialApp.Views.Transfer;
using System.Windows;

namespace iCareFone4SocialApp.Helpers.TransferHelper
{
    /// <summary>
    /// Overrides the hooks of AndToIosViewHelper and shares its ViewData, ViewModel,
    /// _androidBackupView and dataTypeView state; the step indices used below run from 0 to 6.
    /// </summary>
    public class WhatsAppBusiness_MergeIosToAndViewHelper : AndToIosViewHelper
    {
        #region
        /// <summary>
        /// Seven progress entries are created here, and UpdateUI and the switches below address
        /// indices 0 to 6, so this count must grow if a step is added.
        /// </summary>
        public override void InitViewData(AppBaseViewModel<TransferViewData> viewModel)
        {
            InitProgressAndViewModel(viewModel, STEP_COUNT7);
        }

        internal override void UpdateUI()
        {
            // If no progress entries exist, the step texts are skipped, but the verify description
            // below is still set.
            if (ViewData.ProgressInfos.Count > 0)
            {
                string attention = AppViewHelper.GetAppResourceStr("note_1");
                string tips = AppViewHelper.GetAppResourceStr("note_2");
                // Step 0 gets an empty note list, while steps 1 to 6 each get the same two notes,
                // attention then tips.
                SetProgressInfoResource(0, "backup_whatsapp_data_from_target_device", new List<string>(), "backup_whatsapp_data_from_target_device");
                SetProgressInfoResource(1, "Get_WhatsApp_data_from_the_target_device", new List<string>() { attention, tips }, "Get_WhatsApp_data_from_the_target_device");
                SetProgressInfoResource(2, "get_android_source_device_data", new List<string>() { attention, tips }, "getting_WhatsApp_data_from_android_source_device");
                // The verify step passes a single space as its last resource key, where the other
                // steps pass a running-state key.
                SetProgressInfoResource(3, "verify_whatsApp_backup_account", new List<string>() { attention, tips }, " ");
                SetProgressInfoResource(4, "generate_restored_data", new List<string>() { attention, tips }, "generating_restore_data");
                SetProgressInfoResource(5, "Merge_WhatsApp_data", new List<string>() { attention, tips }, "Merging_WhatsApp_data");
                SetProgressInfoResource(6, "restore_to_the_target_device", new List<string>() { attention, tips }, "restoring_to_target_device");
            }

            ViewData.VerifyPhoneDescriptString = string.Format(AppViewHelper.GetAppResourceStr("Android_to_ios_verify_WhatsApp_account"));
        }

        internal override void StartRun()
        {
            // The backup view is kept in _androidBackupView so OperateChanged can show the same
            // instance again when a start-backup operation arrives; it targets DeviceID2 and the
            // current transfer type.
            _androidBackupView = new BackupAndroidView(ViewData.DeviceID2, ViewModel.ViewData.TransferType);
            ChangeProgress(0, ViewData.DeviceID2, _androidBackupView, false);
            // The crypt-file callback is wired after the view is placed on step 0, which happens
            // with the flag set to false as for the start-backup operations.
            _androidBackupView.ActionSelectedCryptFile = SelectedCryptFileEvent;
        }

        internal override void OperateChanged(VMArg<object, bool> arg2)
        {
            // The operation comes from the transfer view, not from arg2; arg2 only supplies the
            // device id for DetectDevice and is handed on to CheckCurrentDeviceConnect.
            EnumOperateType_Transfer operation = CurrentTransferView.CurrentOperate;

            switch (operation)
            {
                case EnumOperateType_Transfer.DetectDevice:
                    this.OnChangedDeviceid(arg2.ParaObj as string);
                    break;
                case EnumOperateType_Transfer.StartWhatsAppBackupAndroidData:
                case EnumOperateType_Transfer.StartWABAppBackupAndroidData:
                    ChangeProgress(STEP_INDEX0, ViewData.DeviceID2, _androidBackupView, false);
                    break;
                case EnumOperateType_Transfer.BackupingWhatsAppAndroidData:
                case EnumOperateType_Transfer.BackupingWABDataOnAndroid:
                case EnumOperateType_Transfer.StartWABAppBackupIosData:
                case EnumOperateType_Transfer.BackupingWABDataOniOS:
                    // Both the Android backup operations and the WAB iOS backup operations land on
                    // step 1, shown against DeviceID2 with the animation view.
                    ChangeProgress(STEP_INDEX1, ViewData.DeviceID2, GetAnimationView(), true);
                    break;
                case EnumOperateType_Transfer.BackupingWhatsAppIosData:
                    // This case reads DeviceID1 and DeviceContext1, so ViewData must be a
                    // BackupViewData here; the trust dialog opened for that context is closed by
                    // OperateMiddleChanged for the same operation.
                    ChangeProgress(STEP_INDEX2, (ViewData as BackupViewData).DeviceID1, GetAnimationView(), true);
                    var dc = (ViewData as BackupViewData).DeviceContext1 as DeviceContext;
                    ShowTrustDialogBox(dc);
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
                    // Reading, unzipping, account loading and every verify operation share step 3,
                    // which shows the key view with no device id.
                    ChangeProgress(STEP_INDEX3, null, GetKeyView(), true);
                    break;
                case EnumOperateType_Transfer.DecryptionWhatsAppRTETable:
                case EnumOperateType_Transfer.IosUpdateMsgTbl:
                    ChangeProgress(STEP_INDEX4, null, GetAnimationView(), true);
                    break;
                case EnumOperateType_Transfer.IosWABMergeDatabase:
                case EnumOperateType_Transfer.ContinueMergeAPPDatabase:
                case EnumOperateType_Transfer.LINEUploadMergeData:
                    // Any of the merge operations, LINEUploadMergeData included, moves the display
                    // to step 5.
                    ChangeProgress(STEP_INDEX5, null, GetAnimationView(), true);
                    break;
                case EnumOperateType_Transfer.Android_PushWhatsAppRTEMediaFiles:
                case EnumOperateType_Transfer.Android_PushDataBase:
                case EnumOperateType_Transfer.Android_PushWABMediaFiles:
                case EnumOperateType_Transfer.PushFileForWABWindowsProductNewVersion:
                    // The push operations show the last step against DeviceID2, the device backed
                    // up in StartRun.
                    ChangeProgress(STEP_INDEX6, ViewData.DeviceID2, GetAnimationView(), true);
                    break;
                default:
                    break;
            }
            // The connection check runs after every operation, including those that match no case.
            CheckCurrentDeviceConnect(arg2, CurrentTransferView.CurrentDeviceID);
        }

        /// <summary>
        /// Only the iOS backup operation reacts here, by closing the trust dialog opened in
        /// OperateChanged.
        /// </summary>
        internal override void OperateMiddleChanged(object ss)
        {
            EnumOperateType_Transfer operation = CurrentTransferView.CurrentOperate;
            switch (operation)
            {
                case EnumOperateType_Transfer.BackupingWhatsAppIosData:
                    CloseTrustDialog();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Operations not listed leave the progress texts unchanged; some steps are formatted from
        /// percent and others from the RunInfo argument.
        /// </summary>
        internal override void UpdateProgress(double percent, RunInfo arg)
        {
            var operation = CurrentTransferView.CurrentOperate;
            switch (operation)
            {
                case EnumOperateType_Transfer.BackupingWABDataOnAndroid:
                case EnumOperateType_Transfer.BackupingWABDataOniOS:
                    // The WAB backup steps format from arg directly, without the null check used
                    // for the push steps.
                    ViewData.ProgressInfos[STEP_INDEX1].Progress = AppViewHelper.FormattedRunInfoProgress(arg);
                    break;
                case EnumOperateType_Transfer.BackupingWhatsAppIosData:
                    // For BackupingWhatsAppIosData, percent goes to step 2; the decrypt and merge
                    // operations write percent to steps 4 and 5 the same way.
                    ViewData.ProgressInfos[STEP_INDEX2].Progress = AppViewHelper.FormattedProgress(percent);
                    break;
                case EnumOperateType_Transfer.DecryptionWhatsAppRTETable:
                    ViewData.ProgressInfos[STEP_INDEX4].Progress = AppViewHelper.FormattedProgress(percent);
                    break;
                case EnumOperateType_Transfer.IosWABMergeDatabase:
                    ViewData.ProgressInfos[STEP_INDEX5].Progress = AppViewHelper.FormattedProgress(percent);
                    break;
                case EnumOperateType_Transfer.Android_PushDataBase:
                case EnumOperateType_Transfer.Android_PushWABMediaFiles:
                    RunInfo arg2;
                    // Progress for the push steps is only written when a RunInfo was passed; a
                    // null arg leaves step 6 as it was.
                    if (null != (arg2 = arg))
                    {
                        ViewData.ProgressInfos[STEP_INDEX6].Progress = AppViewHelper.FormattedRunInfoProgress(arg2);
                    }
                    break;
                default:
                    break;
            }
        }

        internal override void ShowErrorResultView(int iresult, RunInfo arg2)
        {
            // The base error handling runs first, then the failing stage is marked and a result
            // view is shown with a retry action chosen by stage.
            ShowErrorResultViewEx(iresult, arg2);
            var operation = CurrentTransferView.CurrentOperate;
            switch (operation)
            {
                case EnumOperateType_Transfer.BackupingWhatsAppAndroidData:
                case EnumOperateType_Transfer.StartWABAppBackupIosData:
                case EnumOperateType_Transfer.BackupingWABDataOnAndroid:
                case EnumOperateType_Transfer.BackupingWABDataOniOS:
                    SetCurrentErrorProgress(1);
                    // Backup failures retry through actRetryStartRun, which restarts from the
                    // whole run.
                    CurrentTransferView.ShowErrorResultView(actRetryStartRun, funcGetResultModel);
                    break;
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
                    // For these three codes step 3 is not marked as failed; for other codes it is.
                    // In both cases no result view is shown from this branch.
                    if (iresult == 100024 || iresult == 100038 || iresult == 100039) //verify failed
                    {
                        break;
                    }
                    SetCurrentErrorProgress(3);
                    break;
                case EnumOperateType_Transfer.DecryptionWhatsAppRTETable:
                case EnumOperateType_Transfer.IosUpdateMsgTbl:
                    SetCurrentErrorProgress(4);
                    // Decryption failures pass a null retry action, so no retry is given for step
                    // 4.
                    CurrentTransferView.ShowErrorResultView(null, funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.IosWABMergeDatabase:
                case EnumOperateType_Transfer.ContinueMergeAPPDatabase:
                case EnumOperateType_Transfer.LINEUploadMergeData:
                    SetCurrentErrorProgress(5);
                    // Merge failures retry only the merge through actRetryMergeDatabase rather
                    // than the whole run.
                    CurrentTransferView.ShowErrorResultView(actRetryMergeDatabase, funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.Android_PushWhatsAppRTEMediaFiles:
                case EnumOperateType_Transfer.Android_PushDataBase:
                case EnumOperateType_Transfer.Android_PushWABMediaFiles:
                case EnumOperateType_Transfer.PushFileForWABWindowsProductNewVersion:
                    SetCurrentErrorProgress(6);
                    // Push failures mark the last step and retry only the file push.
                    CurrentTransferView.ShowErrorResultView(actRetryPushFiles, funcGetResultModel);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Adds nothing beyond the base behaviour and only forwards both arguments.
        /// </summary>
        public override void ShowErrorResultViewEx(int iresult, RunInfo arg2)
        {
            base.ShowErrorResultViewEx(iresult, arg2);
        }


        /// <summary>
        /// Chains the stages: success of one operation starts the next, and operations not listed
        /// do nothing.
        /// </summary>
        internal override void ShowProgressSuccess(RunInfo arg2)
        {
            var operation = CurrentTransferView.CurrentOperate;
            switch (operation)
            {
                // When decryption succeeds the merge is started, which needs the view model to be
                // a WhatsAppBusiness_MergeTransferiOSToAndViewModel.
                case EnumOperateType_Transfer.DecryptionWhatsAppRTETable:
                    (ViewModel as WhatsAppBusiness_MergeTransferiOSToAndViewModel<TransferViewData>).StartMergeDatabase();
                    break;
                case EnumOperateType_Transfer.ContinueMergeAPPDatabase:
                    // After the merge continues, the data type view is built with a callback that
                    // pushes the files, so the push starts only from that view.
                    dataTypeView = new TransferAttachmentDataTypeView(ViewModel, () =>
                    {
                        (ViewModel as IPushFileViewModel<TransferViewData>).PushFiles();
                    });
                    // The data type view is shown on step 6, the restore step that the push
                    // operations then report into.
                    ShowLINEPromtLogon(STEP_INDEX6, dataTypeView);
                    break;
                default:
                    break;
            }
        }
		#endregion
	
	}

}
