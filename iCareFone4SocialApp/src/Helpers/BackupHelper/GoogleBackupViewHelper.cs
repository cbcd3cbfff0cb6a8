/*
 * Runs a Google Drive WhatsApp backup as five numbered steps: sign-in, choosing a backup,
 * downloading it, verifying the account key and generating the restored data. StartRun shows the
 * login view at step 0. OperateChanged then maps the transfer view's current operation to a step
 * index and the view to show there. UpdateProgress writes progress text into the matching
 * ProgressInfos entry, and ShowErrorResultView marks the failed step, opening an error dialog for
 * some operations. ShowProgressSuccess moves from login to the backup list and from selection to
 * download, and ShowSuccessView clears the SocialAppsHelper.IsBackupingGoogle flag that StartRun
 * set.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using ICareFone.ViewModel;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewModels;
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.Helpers.TransferHelper;
using iCareFone4SocialApp.ViewDataModels;
using iCareFone4SocialApp.Views.Backup;
using iCareFone4SocialApp.Views.Transfer;
using TS.Common.Helper;
using TS.ControlLib.ViewData.Model;
using TS.Foundation.Data;

namespace iCareFone4SocialApp.Helpers.BackupHelper
{
    public class GoogleBackupViewHelper : KeyViewerHelperBase
    {
        #region base

        /// <summary>
        /// A new login view is created on each StartRun call. OperateChanged and
        /// ShowProgressSuccess both use it, so they depend on StartRun having run first.
        /// </summary>
        protected GoogleLogin _androidBackupView;

        /// <summary>
        /// One backup list view lasts for the helper's lifetime. InitViewData gives it the view
        /// model, and it is shown at step 1.
        /// </summary>
        private GoogleBackups _backupsView = new GoogleBackups();



        public override void InitViewData(AppBaseViewModel<TransferViewData> viewModel)
        {
            // Sets five steps, indices 0 to 4, which are the only indices that ChangeProgress,
            // SetProgressInfoResource and ProgressInfos use in this class.
            InitProgressAndViewModel(viewModel, 5);
            _backupsView.ViewModel = viewModel;
        }

        internal override void UpdateUI()
        {
            if (this.ViewData.ProgressInfos.Count > 0)
            {
                string tempNote1 = AppViewHelper.GetAppResourceStr(StrKey.note_1);
                string tempNote2 = AppViewHelper.GetAppResourceStr(StrKey.note_2);

                // Steps 2 to 4 list this note on its own, so its "2." numbering becomes "1.".
                // Replace changes every "2." in the text, not just the first one.
                tempNote2 = tempNote2.Replace("2.","1.");


                string tempPleaseRed = AppViewHelper.GetAppResourceStr(StrKey.Please_do_not_sync_data_while_using_this_feature_t);
                string tempWeValue = AppViewHelper.GetAppResourceStr(StrKey.We_value_your_privacy_and_data_security_and_won_t_);
                this.SetProgressInfoResource(0, StrKey.Sign_in_to_Google_Drive, new List<string>() { tempPleaseRed, tempWeValue }, " ");
                // Step 1 uses the same resource key for both its title and its status text.
                this.SetProgressInfoResource(1, StrKey.Select_backup_history, new List<string>(), StrKey.Select_backup_history);
                this.SetProgressInfoResource(2, StrKey.Download_backup_data, new List<string>() { tempNote2 }, "");
                this.SetProgressInfoResource(3, StrKey.verify_whatsApp_backup_account, new List<string>() { tempNote2 }, " ");
                this.SetProgressInfoResource(4, StrKey.generate_restored_data, new List<string>() { tempNote2 }, AppViewHelper.GetAppResourceStr(StrKey.generating_restore_data));
            }

            this.ViewData.VerifyPhoneDescriptString = string.Format(AppViewHelper.GetAppResourceStr(StrKey.Android_to_ios_verify_WhatsApp_account));
            if (SocialAppsHelper.IsWhatsApp)
            {
                this.ViewData.KeyDescriptString = string.Format(AppViewHelper.GetAppResourceStr(StrKey.The_key_verification_is_only_available_if_you_enab));
            }
        }



        internal override void StartRun()
        {
            // In this class, only ShowSuccessView sets this flag back to false.
            SocialAppsHelper.IsBackupingGoogle = true;
            GAHelper.ReportGA(GAHelper.BP105020);
            // The login view signs in through the view model; a sign-in that went through leads on
            // to ShowProgressSuccess.
            _androidBackupView = new GoogleLogin(ViewModel);
            ChangeProgress(0, null, _androidBackupView);
        }

        internal override void OperateChanged(VMArg<object, bool> arg2)
        {
            // All three Google account operations return to step 0 with the login view that
            // StartRun already built, rather than creating a new one.
            if (this.CurrentTransferView.CurrentOperate == EnumOperateType_Transfer.GoogleLogin || this.CurrentTransferView.CurrentOperate == EnumOperateType_Transfer.GoogleLogout || this.CurrentTransferView.CurrentOperate == EnumOperateType_Transfer.GetGoogleAccount)
            {
                this.ChangeProgress(0, null, this._androidBackupView);
                return;
            }
            if (this.CurrentTransferView.CurrentOperate == EnumOperateType_Transfer.GetGoogleBackupHistory)
            {
                // Only the switches to the backup list pass false as the fourth ChangeProgress
                // argument in this class.
                this.ChangeProgress(1, null, this._backupsView, false);
                return;
            }
            if (this.CurrentTransferView.CurrentOperate == EnumOperateType_Transfer.PreDownloadBackup || this.CurrentTransferView.CurrentOperate == EnumOperateType_Transfer.PostDownloadBackup)
            {
                this.ChangeProgress(2, null, this.GetAnimationView());
                return;
            }
            // Every verification, backup-device and phone lookup operation goes to step 3 and the
            // key view from KeyViewerHelperBase.
            if (this.CurrentTransferView.CurrentOperate == EnumOperateType_Transfer.Verify_SocialApp_Key || this.CurrentTransferView.CurrentOperate == EnumOperateType_Transfer.VerifyOutPutResult || this.CurrentTransferView.CurrentOperate == EnumOperateType_Transfer.VerifyLabelInfo || this.CurrentTransferView.CurrentOperate == EnumOperateType_Transfer.verifyBackupInfo || this.CurrentTransferView.CurrentOperate == EnumOperateType_Transfer.verifyOutputResult || this.CurrentTransferView.CurrentOperate == EnumOperateType_Transfer.GetBackupDevice || this.CurrentTransferView.CurrentOperate == EnumOperateType_Transfer.GetPhone)
            {
                this.ChangeProgress(3, null, this.GetKeyView());
                return;
            }
            // Conversion operations go to step 4. An operation that matches none of these groups
            // leaves the current step unchanged.
            if (this.CurrentTransferView.CurrentOperate == EnumOperateType_Transfer.PreConvert || this.CurrentTransferView.CurrentOperate == EnumOperateType_Transfer.PreConvert_PC || this.CurrentTransferView.CurrentOperate == EnumOperateType_Transfer.PostConvert || this.CurrentTransferView.CurrentOperate == EnumOperateType_Transfer.Before_ConvertProgress)
            {
                this.ChangeProgress(4, null, this.GetAnimationView());
            }
        }

        internal override void UpdateProgress(double percent, RunInfo arg)
        {
            // The base handling runs first, and this class then adds step-specific text for the
            // download and conversion steps.
            base.UpdateProgress(percent, arg);
            switch (this.CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.PostDownloadBackup:
                    {
                        RunDoubleInfo runDoubleInfo;
                        // A RunDoubleInfo carries sizes, shown in Progress2 as done/total: for
                        // example, DoneSize 120 MB and TotalSize 1 GB give the two ToStorage
                        // strings joined by "/". Any other RunInfo sets the formatted Progress
                        // text instead.
                        if ((runDoubleInfo = (arg as RunDoubleInfo)) != null)
                        {
                            this.ViewData.ProgressInfos[2].Progress2 = StorageExtension.ToStorage(runDoubleInfo.DoneSize) + "/" + StorageExtension.ToStorage(runDoubleInfo.TotalSize);
                        }
                        else
                        {
                            this.ViewData.ProgressInfos[2].Progress = AppViewHelper.FormattedRunInfoProgress(arg);
                        }
                        break;
                    }
                case EnumOperateType_Transfer.PreConvert:
                case EnumOperateType_Transfer.Before_ConvertProgress:
                    // PreConvert and Before_ConvertProgress show a plain percentage on step 4.
                    // Other operations get only the base update.
                    this.ViewData.ProgressInfos[4].Progress = AppViewHelper.FormattedProgress(percent);
                    break;
            }
        }

        internal override void ShowErrorResultView(int iresult, RunInfo arg2)
        {
            base.ShowErrorResultView(iresult, arg2);
            // Code 100024 stops here, right after the base handling, so no step is marked as
            // failed and no dialog is opened from this class.
            if (iresult == 100024)
            {
                return;
            }
            switch (this.CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.GoogleLogin:
                case EnumOperateType_Transfer.GoogleLogout:
                case EnumOperateType_Transfer.GetGoogleAccount:
                    // Login-related failures only mark step 0. This class opens no dialog for
                    // them.
                    this.SetCurrentErrorProgress(0);
                    return;
                case EnumOperateType_Transfer.Select_backup_history:
                case EnumOperateType_Transfer.GetGoogleBackupHistory:
                    this.SetCurrentErrorProgress(1);
                    return;
                case EnumOperateType_Transfer.PreDownloadBackup:
                case EnumOperateType_Transfer.PostDownloadBackup:
                    this.SetCurrentErrorProgress(2);
                    // Download failures open the error dialog with actRetryStartRun as its retry
                    // action.
                    CurrentTransferView.ShowErrorResultView(actRetryStartRun, funcGetResultModel, EnumOperateType_Transfer.NONE);
                    return;
                case EnumOperateType_Transfer.Verify_SocialApp_Key:
                case EnumOperateType_Transfer.VerifyOutPutResult:
                case EnumOperateType_Transfer.VerifyLabelInfo:
                case EnumOperateType_Transfer.verifyBackupInfo:
                case EnumOperateType_Transfer.verifyOutputResult:
                case EnumOperateType_Transfer.GetBackupDevice:
                case EnumOperateType_Transfer.GetPhone:
                    {
                        // Codes 100038 and 100039 leave step 3 unmarked, just as 100024 does for
                        // every operation.
                        if (iresult == 100024 || iresult == 100038 || iresult == 100039)
                        {
                            return;
                        }
                        this.SetCurrentErrorProgress(3);
                        return;
                    }
                case EnumOperateType_Transfer.PreConvert:
                case EnumOperateType_Transfer.PreConvert_PC:
                case EnumOperateType_Transfer.PostConvert:
                    this.SetCurrentErrorProgress(4);
                    // The dialog for these conversion failures gets no retry action, whereas
                    // Before_ConvertProgress below passes actRetryConvert.
                    this.CurrentTransferView.ShowErrorResultView(null, this.funcGetResultModel, EnumOperateType_Transfer.NONE);
                    return;
                case EnumOperateType_Transfer.Before_ConvertProgress:
                    this.SetCurrentErrorProgress(4);
                    this.CurrentTransferView.ShowErrorResultView(actRetryConvert, funcGetResultModel, EnumOperateType_Transfer.NONE);
                    return;
            }
            return;
        }

        internal override void ShowProgressSuccess(RunInfo arg2)
        {
            base.ShowProgressSuccess(arg2);
            switch (this.CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.Select_backup_history:
                    {
                        // Only Code 0 moves the flow forward: it completes the selection, starts
                        // the download through the view model's own StartRun, and shows the
                        // animation at step 2. Any other code leaves the flow where it is.
                        if (arg2.Code == 0)
                        {
                            this._backupsView.CompleteSelection(arg2);
                            (this.ViewModel as GoogleBackupViewModel<TransferViewData>).StartRun();
                            this.ChangeProgress(2, null, this.GetAnimationView());
                            return;
                        }
                        break;
                    }
                case EnumOperateType_Transfer.GoogleLogin:
                case EnumOperateType_Transfer.GoogleLogout:
                case EnumOperateType_Transfer.GetGoogleAccount:
                    // The order after login is: finish the login view, show the backup list at
                    // step 1, save the account, then show GoogleLogin.LastLogonAccount with true
                    // as the second argument.
                    this._androidBackupView.CompleteLogin(arg2);
                    this.ChangeProgress(1, null, this._backupsView, false);
                    this._androidBackupView.SaveGoogleAccount();
                    CurrentTransferView.ShowGoogleAccount(GoogleLogin.LastLogonAccount, true);
                    return;
            }
            return;
        }

        internal override void ShowSuccessView()
        {
            MainWindow.ChangeView(new BackupSuccessView(ViewData));
            // Clears the flag that StartRun set, after the success view is shown.
            SocialAppsHelper.IsBackupingGoogle = false;
        }
        #endregion
    }
}
