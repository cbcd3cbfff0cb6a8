/*
 * Drives a seven-step progress display for a WhatsApp merge on top of AndToIosViewHelper. The
 * device in DeviceID2 is backed up through the Android backup view, read, and restored at the end.
 * The device in DeviceID1 is detected as an iPhone and read in between. After that come account
 * verification, decryption, merging and the restore. StartRun opens the backup view on step 0, and
 * from then on each handler switches on CurrentTransferView.CurrentOperate to pick the step it
 * moves, fills or marks failed. Successful decryption starts the database merge, and a prepared
 * transfer leads on to the file push.
 */
using ICareFone.ViewModel;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.IViewModel;
using ICareFone.ViewModel.ViewModels.Apps;

using iCareFone4SocialApp.Views.Transfer;

using System;
using System.Collections.Generic;

using TS.Common;
using TS.Foundation.Data;
using TS.Foundation.Data.Device;

using ICareFone.ViewModel.ViewDataModels;
using iCareFone4SocialApp.ViewDataModels;

namespace iCareFone4SocialApp.Helpers.TransferHelper
{
    /// <summary>
    /// Replaces StartRun, ShowErrorResultView and ShowProgressSuccess without calling their base
    /// versions, so all their behaviour for this flow is defined here.
    /// </summary>
    public class WhatsApp_MergeIosToAndViewHelper : AndToIosViewHelper
    {
        public override void InitViewData(AppBaseViewModel<TransferViewData> viewModel)
        {
            // Seven entries, indexed 0 to 6 by every switch in this class.
            InitProgressAndViewModel(viewModel, 7);
        }
        internal override void UpdateUI()
        {
            if (this.ViewData.ProgressInfos.Count > 0)
            {
                string strNote1 = AppViewHelper.GetAppResourceStr("note_1");
                string strNote2 = AppViewHelper.GetAppResourceStr("note_2");

                // Step 0 gets no notes, and step 3 passes a single space as its last key instead
                // of a resource name like the other steps.
                this.SetProgressInfoResource(0, "backup_whatsapp_data_from_target_device", new List<string>(), "backup_whatsapp_data_from_target_device");
                this.SetProgressInfoResource(1, "Get_WhatsApp_data_from_the_target_device", new List<string>() { strNote1, strNote2 }, "Get_WhatsApp_data_from_the_target_device");
                this.SetProgressInfoResource(2, "get_android_source_device_data", new List<string>() { strNote1, strNote2 }, "getting_WhatsApp_data_from_android_source_device");
                this.SetProgressInfoResource(3, "verify_whatsApp_backup_account", new List<string>() { strNote1, strNote2 }, " ");
                this.SetProgressInfoResource(4, "generate_restored_data", new List<string>() { strNote1, strNote2 }, "generating_restore_data");
                this.SetProgressInfoResource(5, "Merge_WhatsApp_data", new List<string>() { strNote1, strNote2 }, "Merging_WhatsApp_data");
                this.SetProgressInfoResource(6, "restore_to_the_target_device", new List<string>() { strNote1, strNote2 }, "restoring_to_target_device");
            }
            // Set outside the count check, so the verification text is refreshed even when no
            // progress entries exist.
            this.ViewData.VerifyPhoneDescriptString = string.Format(AppViewHelper.GetAppResourceStr("Android_to_ios_verify_WhatsApp_account"));
        }
        internal override void StartRun()
        {
            // The backup view targets DeviceID2. It takes TransferType from the view model's own
            // ViewData, which is read through a cast to ProcessViewModelBase.
            this._androidBackupView = new BackupAndroidView(ViewData.DeviceID2, ((ProcessViewModelBase<TransferViewData>)ViewModel).ViewData.TransferType);
            this.ChangeProgress(0, ViewData.DeviceID2, _androidBackupView, false);
            // Hooks SelectedCryptFileEvent so that a crypt file chosen in the backup view reaches
            // this helper.
            this._androidBackupView.ActionSelectedCryptFile = this.SelectedCryptFileEvent;
        }
        internal override void OperateChanged(VMArg<object, bool> arg2)
        {
            switch (this.CurrentTransferView.CurrentOperate)
            {
                // StartMerge moves no step. It passes the operation's ParaObj to
                // OnChangedDeviceid, cast with as, so a payload that is not a string arrives as
                // null.
                case EnumOperateType_Transfer.StartMerge:
                    this.OnChangedDeviceid(arg2.ParaObj as string);
                    break;
                case EnumOperateType_Transfer.IosBackupNow:
                case EnumOperateType_Transfer.AndBackupNow:
                    this.ChangeProgress(0, ViewData.DeviceID2, this._androidBackupView, false);
                    break;
                case EnumOperateType_Transfer.AndDetectAndroid:
                case EnumOperateType_Transfer.AndTransfering:
                case EnumOperateType_Transfer.Trans_AndTransfering_SocialAPP:
                case EnumOperateType_Transfer.Trans_AndDetectAndroid_SocialAPP:
                    this.ChangeProgress(1, ViewData.DeviceID2, GetAnimationView(), true);
                    break;
                // Detecting the iPhone shows step 2 on DeviceID1 and opens the trust dialog for
                // DeviceContext1. OperateMiddleChanged closes that dialog while the same operation
                // is current.
                case EnumOperateType_Transfer.IosDetectiPhone:
                    this.ChangeProgress(2, ((ICareFone.ViewModel.ViewDataModels.BackupViewData)ViewData).DeviceID1, GetAnimationView(), true);
                    var broken = ((ICareFone.ViewModel.ViewDataModels.BackupViewData)ViewData).DeviceContext1 as DeviceContext;
                    ShowTrustDialogBox(broken);
                    break;
                case EnumOperateType_Transfer.Trans_IosProvideDecryptionPassword:
                case EnumOperateType_Transfer.AndCheckBackupRightAccount:
                case EnumOperateType_Transfer.FinalAndLoginNow:
                case EnumOperateType_Transfer.Trans_BackupDeviceAndLoginFail:
                case EnumOperateType_Transfer.Trans_BackupDeviceAndLogin:
                case EnumOperateType_Transfer.T_BackupAppAccountVerify:
                case EnumOperateType_Transfer.LINE_NeedRestoreBackup:
                case EnumOperateType_Transfer.LINE_BackupAppAccountVerify:
                case EnumOperateType_Transfer.Kik_BackupAppAccountVerify:
                case EnumOperateType_Transfer.Kik_NeedRestoreBackup:
                case EnumOperateType_Transfer.WhatsApp_BackupAppAccountVerify:
                case EnumOperateType_Transfer.WhatsApp_NeedRestoreBackup:
                    // Every account-verification and need-restore-backup operation shares step 3,
                    // with no device ID and the key view instead of the animation.
                    this.ChangeProgress(3, null, GetKeyView(), true);
                    break;
                case EnumOperateType_Transfer.IosDecryptBuexr:
                case EnumOperateType_Transfer.T_IosVerifyInfo:
                    this.ChangeProgress(4, null, GetAnimationView(), true);
                    break;
                case EnumOperateType_Transfer.Trans_PrepareToTransferFile:
                case EnumOperateType_Transfer.Bak_MergeDatabase:
                case EnumOperateType_Transfer.Final_MergeDatabase:
                    // Merge preparation and both merge operations share step 5 without a device
                    // ID.
                    this.ChangeProgress(5, null, GetAnimationView(), true);
                    break;
                case EnumOperateType_Transfer.IosTransfering:
                case EnumOperateType_Transfer.LINE_PushFilesIos:
                case EnumOperateType_Transfer.AndRestoring:
                case EnumOperateType_Transfer.T_Final_Duplicate:
                    this.ChangeProgress(6, ViewData.DeviceID2, GetAnimationView(), true);
                    break;
            }

            // Runs after every operation, matched or not.
            this.CheckCurrentDeviceConnect(arg2, this.CurrentTransferView.CurrentDeviceID);
        }
        internal override void OperateMiddleChanged(object ss)
        {
            // Only iPhone detection reacts to the middle notification, and any other operation is
            // ignored here.
            switch (this.CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.IosDetectiPhone:
                    this.CloseTrustDialog();
                    break;
            }
        }
        internal override void UpdateProgress(double percent, RunInfo arg)
        {
            // Detection, decryption and the final merge use the plain percent. Reading the target
            // uses the RunInfo as given, and the push or restore skips a null RunInfo.
            // Bak_MergeDatabase and Trans_PrepareToTransferFile move step 5 in OperateChanged but
            // are not filled here.
            switch (this.CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.IosDetectiPhone:
                    {
                        this.ViewData.ProgressInfos[2].Progress = AppViewHelper.FormattedProgress(percent);
                    }
                    break;
                case EnumOperateType_Transfer.AndTransfering:
                case EnumOperateType_Transfer.Trans_AndTransfering_SocialAPP:
                    {
                        this.ViewData.ProgressInfos[1].Progress = AppViewHelper.FormattedRunInfoProgress(arg);
                    }
                    break;
                case EnumOperateType_Transfer.IosDecryptBuexr:
                    {
                        this.ViewData.ProgressInfos[4].Progress = AppViewHelper.FormattedProgress(percent);
                    }
                    break;
                case EnumOperateType_Transfer.Final_MergeDatabase:
                    {
                        this.ViewData.ProgressInfos[5].Progress = AppViewHelper.FormattedProgress(percent);
                    }
                    break;
                case EnumOperateType_Transfer.LINE_PushFilesIos:
                case EnumOperateType_Transfer.AndRestoring:
                    {
                        RunInfo progress = arg;
                        if (progress != null)
                        {
                            this.ViewData.ProgressInfos[6].Progress = AppViewHelper.FormattedRunInfoProgress(progress);
                        }
                    }
                    break;
            }
        }
        internal override void ShowErrorResultView(int iresult, RunInfo arg2)
        {
            // Runs the shared error handling through ShowErrorResultViewEx, which in this class
            // only forwards to the base version, and then marks the failed step.
            this.ShowErrorResultViewEx(iresult, arg2);

            switch (this.CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.AndTransfering:
                case EnumOperateType_Transfer.AndDetectAndroid:
                case EnumOperateType_Transfer.Trans_AndTransfering_SocialAPP:
                case EnumOperateType_Transfer.Trans_AndDetectAndroid_SocialAPP:
                    this.SetCurrentErrorProgress(1);
                    this.CurrentTransferView.ShowErrorResultView(this.actRetryStartRun, this.funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.IosDetectiPhone:
                    // A failed iPhone detection also restarts the whole run through
                    // actRetryStartRun, not a later stage.
                    this.SetCurrentErrorProgress(2);
                    this.CurrentTransferView.ShowErrorResultView(this.actRetryStartRun, this.funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.Trans_IosProvideDecryptionPassword:
                case EnumOperateType_Transfer.AndCheckBackupRightAccount:
                case EnumOperateType_Transfer.FinalAndLoginNow:
                case EnumOperateType_Transfer.Trans_BackupDeviceAndLoginFail:
                case EnumOperateType_Transfer.Trans_BackupDeviceAndLogin:
                case EnumOperateType_Transfer.T_BackupAppAccountVerify:
                case EnumOperateType_Transfer.LINE_NeedRestoreBackup:
                case EnumOperateType_Transfer.LINE_BackupAppAccountVerify:
                case EnumOperateType_Transfer.Kik_BackupAppAccountVerify:
                case EnumOperateType_Transfer.Kik_NeedRestoreBackup:
                case EnumOperateType_Transfer.WhatsApp_BackupAppAccountVerify:
                case EnumOperateType_Transfer.WhatsApp_NeedRestoreBackup:
                    {
                        // Three result codes leave step 3 unmarked. For example, iresult 100024
                        // skips the mark, while any other code such as 100025 marks it. Unlike the
                        // other branches, this one never opens the result view itself.
                        if (iresult != 100024 && iresult != 100038 && iresult != 100039)
                        {
                            this.SetCurrentErrorProgress(3);
                        }
                    }
                    break;
                case EnumOperateType_Transfer.IosDecryptBuexr:
                case EnumOperateType_Transfer.T_IosVerifyInfo:
                    this.SetCurrentErrorProgress(4);
                    // Decryption failures pass a null retry action. Merge failures retry through
                    // actRetryMergeDatabase, and push or restore failures retry through
                    // actRetryPushFiles.
                    this.CurrentTransferView.ShowErrorResultView(null, this.funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.Trans_PrepareToTransferFile:
                case EnumOperateType_Transfer.Bak_MergeDatabase:
                case EnumOperateType_Transfer.Final_MergeDatabase:
                    this.SetCurrentErrorProgress(5);
                    this.CurrentTransferView.ShowErrorResultView(this.actRetryMergeDatabase, this.funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.IosTransfering:
                case EnumOperateType_Transfer.LINE_PushFilesIos:
                case EnumOperateType_Transfer.AndRestoring:
                case EnumOperateType_Transfer.T_Final_Duplicate:
                    this.SetCurrentErrorProgress(6);
                    this.CurrentTransferView.ShowErrorResultView(this.actRetryPushFiles, this.funcGetResultModel);
                    break;
            }
        }
        public override void ShowErrorResultViewEx(int iresult, RunInfo arg2)
        {
            base.ShowErrorResultViewEx(iresult, arg2);
        }
        internal override void ShowProgressSuccess(RunInfo arg2)
        {
            // Only two operations continue the flow on success, and all others do nothing here.
            switch (this.CurrentTransferView.CurrentOperate)
            {
                // After decryption, the view model is cast with as to
                // WhatsApp_MergeTransferiOSToAndViewModel and starts the database merge. The
                // method then returns at once.
                case EnumOperateType_Transfer.IosDecryptBuexr:
                    (this.ViewModel as WhatsApp_MergeTransferiOSToAndViewModel<TransferViewData>).StartMergeDatabase();
                    return;
                case EnumOperateType_Transfer.Trans_PrepareToTransferFile:
                    // The prepared files are pushed from the attachment-type view's callback, and
                    // the prompt is shown with index 6, the restore step.
                    dataTypeView = new TransferAttachmentDataTypeView(this.ViewModel, delegate
                    {
                        (ViewModel as ICareFone.ViewModel.IViewModel.IPushFileViewModel<iCareFone4SocialApp.ViewDataModels.TransferViewData>).PushFiles();
                    });
                    ShowLINEPromtLogon(6, dataTypeView);
                    break;
            }
        }
    }
}
