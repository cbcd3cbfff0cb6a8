/*
 * Drives the three-step progress bar for restoring an Android LINE backup to an iOS device,
 * reacting to the operation the transfer view reports as current. OperateChanged maps the merge,
 * convert, check and RestoreIOS operations to step 0 and pushing to step 1, and UpdateProgress
 * fills the matching step's percentage. A finished conversion opens the sign-in prompt on step 1.
 * ShowErrorResultView marks the failing step as an error and picks the retry, if any, that the
 * error dialog offers.
 */
using ICareFone.ViewModel;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.ViewDataModels;
using iCareFone4SocialApp.Views;
using iCareFone4SocialApp.Views.Dialogs;
using iCareFone4SocialApp.Views.Transfer;
using System.Windows;
using TS.Common.Helper;
using TS.ControlLib.ViewData.Model;
using TS.Foundation.Data;

namespace iCareFone4SocialApp.Helpers.RestoreHelper
{
    /// <summary>
    /// Three steps: convert the Android backup to iOS format, restore, and success.
    /// </summary>
    public class LINE_RestoreAndToIOSViewHelper : LINEViewHelperBase
    {


        public override void InitViewData(AppBaseViewModel<TransferViewData> viewModel)
        {
            // Three steps make indexes 0 to 2 valid, and UpdateUI sets resources for exactly those
            // three.
            InitProgressAndViewModel(viewModel, 3);
        }

        internal override void UpdateUI()
        {
            // An empty list is skipped; otherwise all three indexes are assumed to exist.
            if (ViewData.ProgressInfos.Count > 0)
            {
                string note1 = AppViewHelper.GetAppResourceStr("note_1");
                string note2 = AppViewHelper.GetAppResourceStr("note_2");

                string toptip = AppViewHelper.GetAppResourceStr("Please_do_not_sync_data_while_using_this_feature_t");
                string bottomtip = AppViewHelper.GetAppResourceStr("We_value_your_privacy_and_data_security_and_won_t_");

                // The "1." and "2." numbering is skipped for Arabic, and the text is used as it
                // is.
                if (!AppViewHelper.LanguageService.IsArab)
                {
                    toptip = string.Format("1." + toptip);
                    bottomtip = string.Format("2." + bottomtip);
                }

                SetProgressInfoResource(0, "Convert_data_formats", new System.Collections.Generic.List<string>() { toptip, bottomtip }, "Converting_Android_backup_to_iOS_backup");
                SetProgressInfoResource(1, "Restore_data", new System.Collections.Generic.List<string>() { note1, note2 }, "Restore_data");
                SetProgressInfoResource(2, "Restore_successfully", new System.Collections.Generic.List<string>() { note1, note2 }, "  ");
            }
        }

        internal override void StartRun()
        {
            // The view model starts before step 0 is shown. Here there is no sign-in step like the
            // one in the Android flow.
            ViewModel.StartRun();
            ChangeProgress(0, null, GetAnimationView());
        }

        internal override void OperateChanged(VMArg<object, bool> arg2)
        {
            // The operation is read from the view and not from arg2, which only supplies the new
            // device id and the connection check.
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.Changed_DeviceID:
                    OnChangedDeviceid(arg2.ParaObj as string);
                    break;

                case EnumOperateType_Transfer.Merging:
                case EnumOperateType_Transfer.Converting:
                case EnumOperateType_Transfer.CheckConvertCondition:
                case EnumOperateType_Transfer.CheckMaxBackupTimes:
                    // Of this group, only Merging is reported to analytics; the rest just keep
                    // step 0 working.
                    if (EnumOperateType_Transfer.Merging == CurrentTransferView.CurrentOperate)
                    {
                        GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104019, "");
                    }
                    ChangeProgress(0, null, GetAnimationView());
                    break;

                case EnumOperateType_Transfer.RestoreIOS:
                    // RestoreIOS stays on step 0 but shows DeviceID2, while the check and convert
                    // operations pass a null device.
                    ChangeProgress(0, ViewData.DeviceID2, GetAnimationView());
                    break;

                case EnumOperateType_Transfer.Pushing:
                    // Moving to step 1 also marks step 0 Finished through
                    // SetCurrentWorkingProgress.
                    ChangeProgress(1, ViewData.DeviceID2, GetAnimationView());
                    break;
            }

            // This runs after every operation, including those that no case handles.
            CheckCurrentDeviceConnect(arg2, CurrentTransferView.CurrentDeviceID);
        }

        internal override void UpdateProgress(double percent, RunInfo arg)
        {
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.Merging:
                    // Merging reports a plain percent, while Converting reads its progress from
                    // the RunInfo; both feed step 0.
                    ViewData.ProgressInfos[0].Progress = AppViewHelper.FormattedProgress(percent);
                    break;
                case EnumOperateType_Transfer.Converting:
                    ViewData.ProgressInfos[0].Progress = AppViewHelper.FormattedRunInfoProgress(arg);
                    break;
                case EnumOperateType_Transfer.Pushing:
                    // Push progress goes to step 1, which matches where OperateChanged put
                    // Pushing.
                    ViewData.ProgressInfos[1].Progress = AppViewHelper.FormattedProgress(percent);
                    break;
            }
        }

        internal override void ShowProgressSuccess(RunInfo arg2)
        {
            // The base handling runs first, and every operation other than Converting stops after
            // it.
            base.ShowProgressSuccess(arg2);
            EnumOperateType_Transfer type = CurrentTransferView.CurrentOperate;
            // Only a finished conversion moves on, to the sign-in prompt on step 1.
            if (type == EnumOperateType_Transfer.Converting)
            {
                // ShowPromtLogon clears the shown device, marks step 1 Working and step 0
                // Finished, and swaps in the PromtLogon sub-view.
                ShowPromtLogon(1);
            }
        }

        internal override void ShowErrorResultView(int iresult, RunInfo arg2)
        {
            // Operations outside the cases below get only the base handling, with no step marked
            // as an error.
            base.ShowErrorResultView(iresult, arg2);
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.RestoreIOS:
                    {
                        SetCurrentErrorProgress(0);
                        // A failed RestoreIOS offers to retry the whole run through
                        // actRetryStartRun, which acts on the view current at retry time.
                        CurrentTransferView.ShowErrorResultView(actRetryStartRun, funcGetResultModel);
                    }
                    break;

                case EnumOperateType_Transfer.Merging:
                case EnumOperateType_Transfer.Converting:
                case EnumOperateType_Transfer.CheckConvertCondition:
                case EnumOperateType_Transfer.CheckMaxBackupTimes:
                    {
                        SetCurrentErrorProgress(0);
                        // Check and convert failures pass a null retry action, so no retry is
                        // offered from this dialog.
                        CurrentTransferView.ShowErrorResultView(null, funcGetResultModel);
                    }
                    break;

                case EnumOperateType_Transfer.Pushing:
                    {
                        SetCurrentErrorProgress(1);
                        // Retrying a failed push goes back to the sign-in prompt and does not push
                        // again straight away.
                        CurrentTransferView.ShowErrorResultView((o) => { ShowPromtLogon(1); }, funcGetResultModel);
                    }
                    break;
            }
        }

        internal override void ShowSuccessView()
        {
            // BackupSuccessView replaces the base's TransferSuccessView, and base is not called,
            // so SocialAppsHelper.CurrentTransferType is left unchanged here.
            MainWindow.ChangeView(new Views.Backup.BackupSuccessView(ViewData), true);
        }

    }
}
