/*
 * Maps each transfer operation that the view reports onto one of six progress steps for moving
 * data from an Android device to an iOS target, and decides what the screen does as an operation
 * starts, progresses, succeeds or fails. InitViewData creates the six step slots, UpdateUI labels
 * them, and StartRun creates the authorization and sign-in views and opens step 0. OperateChanged
 * then switches the visible step, UpdateProgress writes into that step's bar, ShowProgressSuccess
 * moves the flow on, and ShowErrorResultView marks the failed step and picks a retry action. Those
 * four handlers read CurrentTransferView.CurrentOperate instead of taking the operation as an
 * argument, so they act on whatever operation the view holds when they are called.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using ICareFone.ViewModel.IViewModel;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels.Apps;
using ICareFone.ViewModel;
using ICareFone.ViewModel.Data;
using iCareFone4SocialApp.Views.Transfer;
using iCareFone4SocialApp.ViewDataModels;
using Microsoft.Win32;
using System.Windows.Controls;
using TS.ControlLib.Controls;
using Microsoft.VisualBasic;
using TS.ControlLib.Helpers;
using TS.Common.Helper;
using TS.Foundation.Data;

namespace iCareFone4SocialApp.Helpers.TransferHelper
{
    /// <summary>
    /// Drives a six-step progress screen for moving to an iPhone: authorization, cloud-drive
    /// sign-in, download, reading the source device, generating a backup, then restoring to the
    /// target.
    /// </summary>
    public class LINE_AndToIosViewHelper : TransferViewHelperBase
    {
        /// <summary>
        /// View handed to ChangeProgress whenever the flow enters step 0; it holds null until
        /// StartRun assigns it.
        /// </summary>
        protected QRAuthorize _qRAuthorize;
        /// <summary>
        /// View handed to ChangeProgress for step 1, both when a sign-in operation starts and after
        /// authorization succeeds; it is also null until StartRun.
        /// </summary>
        protected GoogleLogin _googleLogin;

        public override void InitViewData(AppBaseViewModel<TransferViewData> viewModel)
        {
            // Six steps; indexes 0 to 5 below must stay within this count.
            base.InitProgressAndViewModel(viewModel, 6);
        }

        internal override void UpdateUI()
        {
            // The block indexes steps 0 to 5 directly, so with no steps present it is skipped
            // entirely instead of indexing an empty list.
            if (ViewData.ProgressInfos.Count > 0)
            {
                var note_1 = AppViewHelper.GetAppResourceStr("note_1");
                var note_2 = AppViewHelper.GetAppResourceStr("note_2");
                var s_0 = AppViewHelper.GetAppResourceStr("Please_do_not_sync_data_while_using_this_feature_t");
                var s_1 = AppViewHelper.GetAppResourceStr("We_value_your_privacy_and_data_security_and_won_t_");
                // Only the two sync and privacy notes get the numbering; note_1 and note_2 used by
                // steps 2 to 5 are never numbered here.
                if (!AppViewHelper.LanguageService.IsArab)
                {
                    s_0 = string.Format("1." + s_0);
                    s_1 = string.Format("2." + s_1);
                }

                // Steps 0 and 1 show the sync and privacy notes and pass a single space as the
                // last argument, while steps 2 to 5 show note_1 and note_2 and pass a resource
                // key.
                SetProgressInfoResource(0, "Obtain_Authorization", new List<string>() { s_0, s_1 }, " ");
                SetProgressInfoResource(1, "Sign_in_to_Google_Drive", new List<string>() { s_0, s_1 }, " ");
                SetProgressInfoResource(2, "Download_backup_data", new List<string>() { note_1, note_2 }, "Download_backup_data");
                // Unlike the Android helper, step 3 uses the same key for its title and its
                // running text.
                SetProgressInfoResource(3, "get_android_source_device_data", new List<string>() { note_1, note_2 }, "get_android_source_device_data");
                // Steps 4 and 5 also reuse one key for both title and running text.
                SetProgressInfoResource(4, "generate_backup_for_view_and_restore", new List<string>() { note_1, note_2 }, "generate_backup_for_view_and_restore");
                SetProgressInfoResource(5, "restore_to_the_target_device", new List<string>() { note_1, note_2 }, "restore_to_the_target_device");
            }
        }

        internal override void StartRun()
        {
            // The sign-in objects are rebuilt on every StartRun and reused by every later return
            // to steps 0 and 1.
            _qRAuthorize = new QRAuthorize(ViewModel);
            _googleLogin = new GoogleLogin(ViewModel);
            // Only this opening step receives the source device ID; the later returns to steps 0
            // and 1 in OperateChanged pass null.
            ChangeProgress(0, ((BackupViewData)ViewData).DeviceID1, _qRAuthorize);
        }

        internal override void OperateChanged(VMArg<object, bool> arg2)
        {
            switch (this.CurrentTransferView.CurrentOperate)
            {
                // GetDeviceInfo changes no step; it hands the parameter to OnChangedDeviceid, and
                // a parameter that is not a string arrives there as null through the as cast.
                case EnumOperateType_Transfer.GetDeviceInfo:
                    this.OnChangedDeviceid(arg2.ParaObj as string);
                    break;
                case EnumOperateType_Transfer.BackupAuthorize:
                case EnumOperateType_Transfer.BackupAuthorizeCancel:
                case EnumOperateType_Transfer.RestoreAuthorize:
                case EnumOperateType_Transfer.RestoreAuthorizeCancel:
                    // Starting or cancelling either kind of authorization re-shows step 0 with the
                    // stored view and no device ID.
                    this.ChangeProgress(0, null, _qRAuthorize);
                    break;
                case EnumOperateType_Transfer.GoogleLogin:
                case EnumOperateType_Transfer.GoogleLoginCancel:
                case EnumOperateType_Transfer.GoogleSpaceExceeded:
                    this.ChangeProgress(1, null, _googleLogin);
                    break;
                // The analytics event is sent each time the download becomes the current
                // operation, before step 2 shows its animation.
                case EnumOperateType_Transfer.WhatsApp_DownLoad:
                    GAHelper.ReportTransferGA(ViewData.TransferType, GAHelper.BP104067);
                    this.ChangeProgress(2, null, GetAnimationView(), true);
                    break;
                // Shares step 2 with the download, so the two appear as one bar; see
                // UpdateProgress for the split.
                case EnumOperateType_Transfer.GetAndroidEncryptFolder:
                    this.ChangeProgress(2, null, GetAnimationView(), true);
                    break;
                // Both source-reading operations show step 3 tied to the source device DeviceID1,
                // but only GetViberAccountInfo sends an analytics event.
                case EnumOperateType_Transfer.GetViberAccountInfo:
                    GAHelper.ReportTransferGA(ViewData.TransferType, GAHelper.BP104040);
                    this.ChangeProgress(3, ((BackupViewData)this.ViewData).DeviceID1, GetAnimationView(), true);
                    break;
                case EnumOperateType_Transfer.GetDeviceInfoVIP:
                    this.ChangeProgress(3, ((BackupViewData)this.ViewData).DeviceID1, GetAnimationView(), true);
                    break;
                case EnumOperateType_Transfer.TransferMsg_User_Choose_Android:
                case EnumOperateType_Transfer.DecryptionWhatsAppData:
                case EnumOperateType_Transfer.DecryptionLineDB:
                case EnumOperateType_Transfer.GenerateBackupData:
                    // Only DecryptionLineDB sends an analytics event among the four operations on
                    // step 4.
                    if (EnumOperateType_Transfer.DecryptionLineDB == CurrentTransferView.CurrentOperate)
                    {
                        GAHelper.ReportTransferGA(ViewData.TransferType, GAHelper.BP104019);
                    }
                    this.ChangeProgress(4, null, GetAnimationView(), true);
                    break;
                // Step 4 here is tied to the target device, while the other step 4 operations pass
                // no device.
                case EnumOperateType_Transfer.TransferViberDB:
                    this.ChangeProgress(4, ViewData.DeviceID2, GetAnimationView(), true);
                    break;
                // The last step is tied to the target device DeviceID2.
                case EnumOperateType_Transfer.TransferPhotosIOS:
                    this.ChangeProgress(5, ViewData.DeviceID2, GetAnimationView(), true);
                    break;
            }

            // Runs for every operation, including ones that match no case above.
            CheckCurrentDeviceConnect(arg2, CurrentTransferView.CurrentDeviceID);
        }

        internal override void UpdateProgress(double percent, RunInfo arg)
        {
            switch (this.CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.WhatsApp_DownLoad:
                    // The download fills 0 to 95 of step 2 from a 0 to 1 fraction; for example,
                    // 0.5 gives 47.5.
                    ViewData.ProgressInfos[2].Progress = AppViewHelper.FormattedProgress(percent * 95);
                    break;
                case EnumOperateType_Transfer.GetAndroidEncryptFolder:
                    // The folder step fills the last 5 from a 0 to 100 value; for example, 40
                    // gives 95 + 2 = 97.
                    percent = 95 + (percent * 0.05);
                    ViewData.ProgressInfos[2].Progress = AppViewHelper.FormattedProgress(percent);
                    break;
                case EnumOperateType_Transfer.GetDeviceInfoVIP:
                    // Unlike the Android helper, arg is passed without a null check.
                    ViewData.ProgressInfos[3].Progress = AppViewHelper.FormattedRunInfoProgress(arg);
                    break;
                // percent is passed unscaled here and for TransferPhotosIOS, unlike the download's
                // fraction. DecryptionLineDB and TransferMsg_User_Choose_Android both write step
                // 4's bar, so it shows whichever reported last.
                case EnumOperateType_Transfer.DecryptionLineDB:
                    ViewData.ProgressInfos[4].Progress = AppViewHelper.FormattedProgress(percent);
                    break;
                case EnumOperateType_Transfer.TransferMsg_User_Choose_Android:
                    ViewData.ProgressInfos[4].Progress = AppViewHelper.FormattedRunInfoProgress(arg);
                    break;
                case EnumOperateType_Transfer.TransferPhotosIOS:
                    ViewData.ProgressInfos[5].Progress = AppViewHelper.FormattedProgress(percent);
                    break;
                // Listed step operations that are absent here, such as GetViberAccountInfo,
                // GenerateBackupData and TransferViberDB, leave every bar unchanged.
                default:
                    break;
            }
        }

        internal override void ShowProgressSuccess(RunInfo arg2)
        {
            // Base success handling runs first; the switch then decides the next move.
            base.ShowProgressSuccess(arg2);
            switch (CurrentTransferView.CurrentOperate)
            {
                // Only BackupAuthorize moves on to step 1 with the sign-in view; the cancel and
                // restore authorization operations get no follow-up on success.
                case EnumOperateType_Transfer.BackupAuthorize:
                    this.ChangeProgress(1, null, _googleLogin);
                    break;
                // Any of these three sign-in operations restarts the view model run when it is
                // reported as a success, including the cancel and space-exceeded cases.
                case EnumOperateType_Transfer.GoogleLogin:
                case EnumOperateType_Transfer.GoogleLoginCancel:
                case EnumOperateType_Transfer.GoogleSpaceExceeded:
                    ViewModel.StartRun();
                    break;
                case EnumOperateType_Transfer.TransferMsg_User_Choose_Android:
                    // After the user-chosen transfer succeeds, the step 5 sign-in prompt is shown
                    // before the restore.
                    ShowPromtLogon(5);
                    break;
                default:
                    break;
            }
        }

        internal override void ShowErrorResultView(int iresult, RunInfo arg2)
        {
            base.ShowErrorResultView(iresult, arg2);

            // Download-side errors retry the whole run. Decrypt and generate errors pass null, so
            // they get no retry action, while the restore step retries by showing the sign-in
            // prompt again.
            switch (this.CurrentTransferView.CurrentOperate)
            {
                // Both step 2 operations share one error path, so a failed folder fetch also
                // retries the whole run.
                case EnumOperateType_Transfer.WhatsApp_DownLoad:
                case EnumOperateType_Transfer.GetAndroidEncryptFolder:
                    SetCurrentErrorProgress(2);
                    CurrentTransferView.ShowErrorResultView(base.actRetryStartRun, funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.GetViberAccountInfo:
                case EnumOperateType_Transfer.GetDeviceInfoVIP:
                    SetCurrentErrorProgress(3);
                    CurrentTransferView.ShowErrorResultView(base.actRetryStartRun, funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.DecryptionWhatsAppData:
                case EnumOperateType_Transfer.TransferMsg_User_Choose_Android:
                case EnumOperateType_Transfer.GenerateBackupData:
                case EnumOperateType_Transfer.DecryptionLineDB:
                    SetCurrentErrorProgress(4);
                    CurrentTransferView.ShowErrorResultView(null, funcGetResultModel);
                    break;
                // TransferViberDB shares step 4 with the decrypt and generate operations but,
                // unlike them, is offered a full-run retry.
                case EnumOperateType_Transfer.TransferViberDB:
                    SetCurrentErrorProgress(4);
                    CurrentTransferView.ShowErrorResultView(base.actRetryStartRun, funcGetResultModel);
                    break;
                // The retry action for the last step reopens the step 5 prompt through the lambda
                // rather than calling a retry from the base class.
                case EnumOperateType_Transfer.TransferPhotosIOS:
                    SetCurrentErrorProgress(5);
                    CurrentTransferView.ShowErrorResultView((o) =>
                    {
                        ShowPromtLogon(5);
                    }, funcGetResultModel);
                    break;
                // Authorization failures only mark step 0; no error view is opened from here.
                case EnumOperateType_Transfer.BackupAuthorize:
                case EnumOperateType_Transfer.BackupAuthorizeCancel:
                case EnumOperateType_Transfer.RestoreAuthorize:
                case EnumOperateType_Transfer.RestoreAuthorizeCancel:
                    SetCurrentErrorProgress(0);
                    break;
                case EnumOperateType_Transfer.GoogleLogin:
                case EnumOperateType_Transfer.GoogleLoginCancel:
                case EnumOperateType_Transfer.GoogleSpaceExceeded:
                case EnumOperateType_Transfer.GoogleDriveAuthorize:
                    // Result 100024 leaves step 1 unmarked; every other sign-in failure marks it.
                    if (iresult != 100024)
                    {
                        SetCurrentErrorProgress(1);
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
