/*
 * Drives the five-row progress screen for moving LINE data from an iOS device to an Android
 * device, using rows 0 to 4 for the source device, backup generation, Google Drive sign-in, text
 * restore and attachment restore. Each operation the view model reports is mapped to one row,
 * which then shows either the animation view or the Google sign-in view. Progress percentages,
 * failures and successes are routed to the same rows. Failures get a retry action, and successes
 * open prompt dialogs whose callbacks start the next view-model step (Google Drive upload or data
 * conversion). StartRun must come before any Google step because it creates the sign-in view those
 * steps show, and analytics events are sent at several stages.
 */
#region

using System.Windows;
using ICareFone.ViewModel;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.IViewModel;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.ViewDataModels;
using iCareFone4SocialApp.Views.Dialogs;
using iCareFone4SocialApp.Views.Transfer;
using TS.ControlLib.Helpers;
using TS.Foundation.Data;
using TS.Foundation.Data.Device;
using TS.Common;
using ICareFone.ViewModel.Helpers;

#endregion

namespace iCareFone4SocialApp.Helpers.TransferHelper
{
    /// <summary>
    /// Every row index used below must stay within the five rows created by InitViewData.
    /// </summary>
    public class LINE_IosToAndViewHelper : TransferViewHelperBase
    {
        #region data

        /// <summary>
        /// Sign-in view shown in row 2; it is null until StartRun runs, and each StartRun replaces
        /// it with a fresh instance.
        /// </summary>
        protected GoogleLogin _googleLogin;


        #endregion

        #region public-functions

        public override void InitViewData(AppBaseViewModel<TransferViewData> viewModel)
        {
            // Five rows, one per step, matching indices 0 to 4 used by the other overrides.
            InitProgressAndViewModel(viewModel, 5);
        }

        internal override void UpdateUI()
        {
            // When no rows exist yet, nothing is set, so SetProgressInfoResource is never called
            // with a missing index.
            if (ViewData.ProgressInfos.Count > 0)
            {
                var strTip1 = AppViewHelper.GetAppResourceStr("note_1");
                var strTip2 = AppViewHelper.GetAppResourceStr("note_2");
                var strTip3 = AppViewHelper.GetAppResourceStr("Please_do_not_sync_data_while_using_this_feature_t");
                var strTip4 = AppViewHelper.GetAppResourceStr("We_value_your_privacy_and_data_security_and_won_t_");

                // The "1." and "2." numbering is added only for non-Arabic languages, and Arabic
                // tips stay unnumbered.
                if (!AppViewHelper.LanguageService.IsArab)
                {
                    strTip3 = string.Format("1." + strTip3);
                    strTip4 = string.Format("2." + strTip4);
                }

                // Row 0 shows the sync and privacy tips, while rows 1 to 4 share the two generic
                // notes.
                SetProgressInfoResource(0, "get_android_source_device_data", new System.Collections.Generic.List<string>
                {strTip3, strTip4},"get_android_source_device_data");
                SetProgressInfoResource(1, "generate_backup_for_view_and_restore", new System.Collections.Generic.List<string>
                {strTip1, strTip2},"generate_backup_for_view_and_restore");
                SetProgressInfoResource(2, "Sign_in_to_Google_Drive", new System.Collections.Generic.List<string>
                {strTip1, strTip2}," ");
                SetProgressInfoResource(3, "Restore_text_information_to_the_target_device", new System.Collections.Generic.List<string>
                {strTip1, strTip2},"Restore_text_information_to_the_target_device");
                SetProgressInfoResource(4, "Restore_attachments_to_the_target_device", new System.Collections.Generic.List<string>
                {strTip1, strTip2},"Restore_attachments_to_the_target_device ");
            }
        }

        internal override void StartRun()
        {
            // Created before the view model starts so that later login operations and the
            // authorization callback can switch row 2 to this same instance.
            _googleLogin = new GoogleLogin(ViewModel);
            // The cast requires ViewData to be BackupViewData. DeviceID1 is the iOS source device
            // used as row 0's context.
            var iosSourceDeviceContext = ((BackupViewData) ViewData).DeviceID1;
            ChangeProgress(0, iosSourceDeviceContext, GetAnimationView());
            // The UI is moved to row 0 first, so the view model's first callbacks find the right
            // row current.
            ViewModel.StartRun();
        }

        internal override void OperateChanged(VMArg<object, bool> arg2)
        {
            // The reported operation picks the current row and its content. Operations not listed
            // leave the rows unchanged but still reach the connection check at the end.
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.OperateAdb:
                    // The payload is read as a device id string, and `as` yields null if it is
                    // anything else.
                    OnChangedDeviceid(arg2.ParaObj as string);
                    break;
                case EnumOperateType_Transfer.WaitCloseiOSDevice:
                    var iosSourceDeviceContext = ((BackupViewData) ViewData).DeviceID1;
                    ChangeProgress(0, iosSourceDeviceContext, GetAnimationView());
                    break;
                case EnumOperateType_Transfer.OperateExportLINETransferDatabase:
                case EnumOperateType_Transfer.OperateConvertLINETransferDatabase:
                    // Export and convert both land on row 1, but event BP104019 is sent only for
                    // conversion.
                    if (EnumOperateType_Transfer.OperateConvertLINETransferDatabase ==
                        CurrentTransferView.CurrentOperate)
                    {
                        iCareFone4SocialApp.Helpers.GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104019);
                    }
                    ChangeProgress(1, null, GetAnimationView());
                    break;
                case EnumOperateType_Transfer.GoogleLogin:
                case EnumOperateType_Transfer.NotifyLogin:
                case EnumOperateType_Transfer.ShowResetPassword:
                    // All three login-related operations show the sign-in view built in StartRun.
                    ChangeProgress(2, null, _googleLogin);
                    break;
                case EnumOperateType_Transfer.RestoreLINE:
                    iCareFone4SocialApp.Helpers.GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104080);
                    ChangeProgress(3, null, GetAnimationView());
                    break;
                case EnumOperateType_Transfer.GetAndroidBackupData:
                case EnumOperateType_Transfer.StartRestore:
                case EnumOperateType_Transfer.Trasnfering:
                case EnumOperateType_Transfer.GoogleLoginSuccess:
                case EnumOperateType_Transfer.RequestNotifyLogin:
                    // These five operations all map to row 4 with the target device DeviceID2 as
                    // context. StartRestore and Trasnfering each send their own analytics event
                    // first.
                    if (EnumOperateType_Transfer.StartRestore == CurrentTransferView.CurrentOperate)
                    {
                        iCareFone4SocialApp.Helpers.GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104079);
                    }
                    else if (EnumOperateType_Transfer.Trasnfering == CurrentTransferView.CurrentOperate)
                    {
                        iCareFone4SocialApp.Helpers.GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104076);
                    }
                    var targetDeviceContext = ViewData.DeviceID2;
                    ChangeProgress(4, targetDeviceContext, GetAnimationView());
                    break;
            }

            // Runs for every operation, listed or not.
            CheckCurrentDeviceConnect(arg2, CurrentTransferView.CurrentDeviceID);
        }

        internal override void OperateEnded(EnumOperateType_Transfer arg1, RunInfo arg2)
        {
            // Base handling runs first. Only a successful GetAndroidBackupData (Code 0) then
            // reports the converted database size.
            base.OperateEnded(arg1, arg2);

            long dbLogFileSize = 0;
            var dbLogFilePath = System.IO.Path.Combine(
            System.IO.Path.Combine(((BackupViewData)ViewData).AndroidDecryptfolder, "new_db"),
            ViewData.LINEAccountMid + ".sqlite");

            if (arg1 == EnumOperateType_Transfer.GetAndroidBackupData && arg2.Code == 0)
            {
                // If the file is absent the size stays 0, and the event is still sent with that
                // zero size.
                if (System.IO.File.Exists(dbLogFilePath))
                {
                    dbLogFileSize = new System.IO.FileInfo(dbLogFilePath).Length;
                }

                iCareFone4SocialApp.Helpers.GAHelper.ReportTransferGA(ViewData.TransferType, 
                    GAHelper.BP104073,
                    TS.Common.Helper.StorageExtension.ToStorage(dbLogFileSize));
            }
        }

        internal override void ShowProgressSuccess(RunInfo arg2)
        {
            // Base handling runs first, then the operation that just succeeded decides what opens
            // next.
            base.ShowProgressSuccess(arg2);
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.OperateConvertLINETransferDatabase:
                    // The dialogs are created on the UI thread. The callback shows the
                    // authorization tips dialog at width 810 and moves to row 2 only when it
                    // returns true, so cancelling leaves progress where it was.
                    DispatcherHelper.OnUIThread(() =>
                    {
                        var promtDlg = new LINEPromptLogin(ViewModel, () =>
                        {
                            var dlg = new CtlLineAuthorizeGoogleTips();
                            WinDialog.ShowDialog(dlg, 810, "", true, ResizeMode.NoResize, null, null, true);
                            if (dlg.DialogResult == true)
                            {
                                ChangeProgress(2, null, _googleLogin);
                            }
                        }
                        , true);
                        ShowLINEPromtLogon(1, promtDlg);
                    });
                    break;

                case EnumOperateType_Transfer.GoogleLogin:
                case EnumOperateType_Transfer.NotifyLogin:
                case EnumOperateType_Transfer.ShowResetPassword:
                    ((ViewModel as LINE_IosToAndViewModel<TransferViewData>)).UploadLINEGoogleDatabase(EnumOperateType_Transfer.RestoreLINE);
                    break;

                case EnumOperateType_Transfer.RestoreLINE:
                    // After the restore to Google succeeds, the prompt on row 3 lets the user
                    // start conversion through INeedConvertViewModel.
                    DispatcherHelper.OnUIThread(() =>
                    {
                        var promtDlg = new LINEPromptLogin(ViewModel, () =>
                        {
                            // start convert 
                            (ViewModel as INeedConvertViewModel<TransferViewData>).StartConvertData();
                        }
                        , false);
                        ShowLINEPromtLogon(3, promtDlg);
                    });
                    break;
            }

        }

        internal override void UpdateProgress(double percent, RunInfo arg)
        {
            // Only these four operations move a row's percentage, and all others are ignored.
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.WaitCloseiOSDevice:
                    ViewData.ProgressInfos[0].Progress = AppViewHelper.FormattedProgress(percent);
                    break;
                case EnumOperateType_Transfer.OperateConvertLINETransferDatabase:
                    ViewData.ProgressInfos[1].Progress = AppViewHelper.FormattedProgress(percent);
                    break;
                case EnumOperateType_Transfer.RestoreLINE:
                    // Unlike the other rows, the value is scaled by 100, so RestoreLINE's percent
                    // is treated as a 0–1 fraction: 0.42 shows as 42.
                    ViewData.ProgressInfos[3].Progress = AppViewHelper.FormattedProgress(percent * 100);
                    break;
                case EnumOperateType_Transfer.StartRestore:
                    // A null arg fails the `is` test, so row 4 keeps its last value.
                    if (arg is RunInfo)
                    {
                        ViewData.ProgressInfos[4].Progress = AppViewHelper.FormattedRunInfoProgress(arg);
                    }
                    break;
            }
        }

        internal override void ShowErrorResultView(int iresult, RunInfo arg2)
        {
            // After base handling, the failing operation selects the row to mark and the retry
            // action.
            base.ShowErrorResultView(iresult, arg2);
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.WaitCloseiOSDevice:
                    SetCurrentErrorProgress(0);
                    // Failures in rows 0 and 1 retry by restarting the whole run.
                    CurrentTransferView.ShowErrorResultView(actRetryStartRun, funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.OperateExportLINETransferDatabase:
                case EnumOperateType_Transfer.OperateConvertLINETransferDatabase:
                    SetCurrentErrorProgress(1);
                    CurrentTransferView.ShowErrorResultView(actRetryStartRun, funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.GoogleLogin:
                case EnumOperateType_Transfer.NotifyLogin:
                case EnumOperateType_Transfer.ShowResetPassword:
                    // A result of 100024 leaves the Google row unmarked, and no error view is
                    // opened from this branch for any login result.
                    if (iresult != 100024)
                    {
                        SetCurrentErrorProgress(2);
                    }
                    break;
                case EnumOperateType_Transfer.RestoreLINE:
                    // This stays at the enum default unless the result is 100037, in which case it
                    // becomes the current operation and is passed to the error view.
                    var whichToNotMatch = default(EnumOperateType_Transfer);
                    if (iresult == 100037)
                        whichToNotMatch = CurrentTransferView.CurrentOperate;
                    SetCurrentErrorProgress(3);
                    // Retrying a failed restore re-runs only the Google database upload instead of
                    // restarting the run.
                    CurrentTransferView.ShowErrorResultView(pro =>
                    {
                        ((ViewModel as LINE_IosToAndViewModel<TransferViewData>)).UploadLINEGoogleDatabase(EnumOperateType_Transfer.RestoreLINE);
                    }, funcGetResultModel, whichToNotMatch);
                    break;
                case EnumOperateType_Transfer.GetAndroidBackupData:
                case EnumOperateType_Transfer.StartRestore:
                case EnumOperateType_Transfer.Trasnfering:
                case EnumOperateType_Transfer.GoogleLoginSuccess:
                case EnumOperateType_Transfer.RequestNotifyLogin:
                    // Failures in row 4 retry through the conversion action rather than a full
                    // restart.
                    SetCurrentErrorProgress(4);
                    CurrentTransferView.ShowErrorResultView(actRetryConvert, funcGetResultModel);
                    break;
            }
        }
        #endregion
    }
}
