/*
 * Drives a five-step progress view for an Android backup: authorization, Google Drive sign-in,
 * text data, multimedia data and completion. StartRun creates the authorization and login views
 * and shows step 0. Later operation changes, progress reports, successes and errors are each
 * routed by CurrentTransferView.CurrentOperate to a step index and view. Successful login calls
 * the view model's StartRun, copy and backup errors offer a retry result, and completion switches
 * the main window to a success view.
 */
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.Views.Transfer;
using System;
using System.Windows;
using System.Windows.Controls;
using TS.Foundation.Data;
using iCareFone4SocialApp.ViewDataModels;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.Views.Backup;


namespace iCareFone4SocialApp.Helpers.BackupHelper
{
    internal class LINE_BackupAndroidViewHelper : LINEViewHelperBase
    {
        /// <summary>
        /// These views are created in StartRun and reused on later events, so StartRun has to run
        /// before any callback that shows them.
        /// </summary>
        protected QRAuthorize _qRAuthorize;
        protected GoogleLogin _googleLogin;

        public override void InitViewData(AppBaseViewModel<TransferViewData> viewModel)
        {
            // The five progress steps match the indices 0 to 4 used in UpdateUI and
            // ChangeProgress.
            InitProgressAndViewModel(viewModel, 5);
        }

        internal override void UpdateUI()
        {
            // Does nothing while the progress list is empty; otherwise it writes indices 0 to 4,
            // so the list is expected to hold all five steps.
            if (ViewData.ProgressInfos.Count > 0)
            {
                string note1 = AppViewHelper.GetAppResourceStr("note_1");
                string note2 = AppViewHelper.GetAppResourceStr("note_2");
                string reserveTip1 = AppViewHelper.GetAppResourceStr("Please_do_not_sync_data_while_using_this_feature_t");
                string reserveTip2 = AppViewHelper.GetAppResourceStr("We_value_your_privacy_and_data_security_and_won_t_");

                if (!AppViewHelper.LanguageService.IsArab)
                {//因为Arab不支持标点符号数字标签，所以这里需要分阿语和非阿语
                    reserveTip1 = string.Format("1." + reserveTip1);
                    reserveTip2 = string.Format("2." + reserveTip2);
                }

                // The authorization and sign-in steps show the two privacy tips, and the data and
                // completion steps show the two notes. The third key is a Backing_up text for the
                // data steps and whitespace for the others.
                SetProgressInfoResource(0, "Obtain_Authorization",
                    new System.Collections.Generic.List<string> { reserveTip1, reserveTip2 },
                    " ");
                SetProgressInfoResource(1, "Sign_in_to_Google_Drive",
                    new System.Collections.Generic.List<string> { reserveTip1, reserveTip2 },
                    " ");
                SetProgressInfoResource(2, "Back_up_text_data",
                    new System.Collections.Generic.List<string> { note1, note2 },
                    "Backing_up_text_data");
                SetProgressInfoResource(3, "Back_up_multimedia_data",
                    new System.Collections.Generic.List<string> { note1, note2 },
                    "Backing_up_multimedia_data");
                SetProgressInfoResource(4, "Backup_completed_successfully",
                    new System.Collections.Generic.List<string> { note1, note2 },
                    "  ");
            }
        }
        internal override void StartRun()
        {
            _qRAuthorize = new Views.Transfer.QRAuthorize(ViewModel);
            _googleLogin = new Views.Transfer.GoogleLogin(ViewModel);
            // Starts at step 0 with the authorization view and the first device ID.
            ChangeProgress(0, (ViewData as ICareFone.ViewModel.ViewDataModels.BackupViewData).DeviceID1, _qRAuthorize);
        }


        internal override void OperateChanged(VMArg<object, bool> arg2)
        {
            // Each operation selects a step and its view: authorization states go to step 0, login
            // states to step 1, copy states to step 2 and backup states to step 3.
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.GetBackupID:
                    OnChangedDeviceid(arg2.ParaObj as string);
                    break;
                case EnumOperateType_Transfer.PublicKeyReady:
                case EnumOperateType_Transfer.Authorized:
                case EnumOperateType_Transfer.LoginOutAndAgin:
                case EnumOperateType_Transfer.ExistGoogleLogin:
                    ChangeProgress(0, null, _qRAuthorize);
                    break;
                case EnumOperateType_Transfer.StartLogin:
                case EnumOperateType_Transfer.LoginGood:
                case EnumOperateType_Transfer.LoginIsPrivate:
                    ChangeProgress(1, null, _googleLogin);
                    break;
                case EnumOperateType_Transfer.P2PcopyProgress:
                    // P2P copy progress and backup start report an analytics event before
                    // switching steps; finished copy and backup progress switch without one.
                    GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104067);
                    ChangeProgress(2, null, GetAnimationView());
                    break;
                case EnumOperateType_Transfer.FinishedCopy:
                    ChangeProgress(2, null, GetAnimationView());
                    break;
                case EnumOperateType_Transfer.BackUpSart:
                    GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104040);
                    ChangeProgress(3, (ViewData as ICareFone.ViewModel.ViewDataModels.BackupViewData).DeviceID1, GetAnimationView());
                    break;
                case EnumOperateType_Transfer.BackUpProgress:
                    ChangeProgress(3, (ViewData as ICareFone.ViewModel.ViewDataModels.BackupViewData).DeviceID1, GetAnimationView());
                    break;
            }
            // Runs after every operation, including any not listed in the switch, with the current
            // device ID.
            CheckCurrentDeviceConnect(arg2, CurrentTransferView.CurrentDeviceID);
        }

        internal override void UpdateProgress(double percent, RunInfo arg)
        {
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.P2PcopyProgress:
                    // Step 2 gets percent × 95 while copying, and 95 + percent × 0.05 once copying
                    // finishes; for example, a finishing percent of 100 gives 100.
                    ViewData.ProgressInfos[2].Progress = (AppViewHelper.FormattedProgress(percent * 95));
                    break;
                case EnumOperateType_Transfer.FinishedCopy:
                    percent = 95 + percent * 0.05;
                    ViewData.ProgressInfos[2].Progress = (AppViewHelper.FormattedProgress(percent));
                    break;
                case EnumOperateType_Transfer.BackUpProgress:
                    // Step 3 progress comes from the RunInfo rather than from percent.
                    ViewData.ProgressInfos[3].Progress = AppViewHelper.FormattedRunInfoProgress(arg);
                    break;
            }
        }
        internal override void ShowProgressSuccess(RunInfo arg2)
        {
            // Base handling runs first; the next step is chosen afterwards.
            base.ShowProgressSuccess(arg2);

            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.Authorized:
                    // Authorization success moves on to the Google sign-in step.
                    ChangeProgress(1, null, _googleLogin);
                    break;
                case EnumOperateType_Transfer.StartLogin:
                case EnumOperateType_Transfer.LoginGood:
                case EnumOperateType_Transfer.LoginIsPrivate:
                    // Successful login states hand control back by calling the view model's
                    // StartRun; the other login outcomes leave the view unchanged.
                    ViewModel.StartRun();
                    break;
                case EnumOperateType_Transfer.LoginIsExisted:
                case EnumOperateType_Transfer.LoginIsUsed:
                case EnumOperateType_Transfer.LoginIsTimeout:
                default:
                    break;
            }
        }
        internal override void ShowErrorResultView(int iresult, RunInfo arg2)
        {
            // The base error handling runs before the failing step is marked.
            base.ShowErrorResultView(iresult, arg2);

            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.PublicKeyReady:
                case EnumOperateType_Transfer.Authorized:
                case EnumOperateType_Transfer.LoginOutAndAgin:
                case EnumOperateType_Transfer.ExistGoogleLogin:
                    SetCurrentErrorProgress(0);
                    break;
                case EnumOperateType_Transfer.StartLogin:
                case EnumOperateType_Transfer.LoginGood:
                case EnumOperateType_Transfer.LoginIsPrivate:
                case EnumOperateType_Transfer.LoginIsExisted:
                    // Result code 100024 leaves the sign-in step unmarked; any other code marks
                    // step 1 as failed.
                    if (iresult != 100024)
                        SetCurrentErrorProgress(1);
                    break;
                case EnumOperateType_Transfer.P2PcopyProgress:
                    SetCurrentErrorProgress(2);
                    // Copy and backup failures also ask the transfer view to show its error result
                    // with the retry action and the result-model function. Authorization and login
                    // failures only mark their step.
                    CurrentTransferView.ShowErrorResultView(actRetryStartRun, funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.FinishedCopy:
                    SetCurrentErrorProgress(2);
                    CurrentTransferView.ShowErrorResultView(actRetryStartRun, funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.BackUpSart:
                    SetCurrentErrorProgress(3);
                    CurrentTransferView.ShowErrorResultView(actRetryStartRun, funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.BackUpProgress:
                    SetCurrentErrorProgress(3);
                    CurrentTransferView.ShowErrorResultView(actRetryStartRun, funcGetResultModel);
                    break;
            }
        }

        internal override void ShowSuccessView()
        {
            // Completion leaves the progress view: the main window switches to a backup success
            // view built on the same ViewData.
            MainWindow.ChangeView(new BackupSuccessView(ViewData));
        }
    }
}
