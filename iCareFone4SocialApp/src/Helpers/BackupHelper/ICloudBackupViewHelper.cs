/*
 * Runs an iCloud WhatsApp backup in six numbered steps: iCloud sign-in, downloading the backup
 * list, picking files, key verification, decompression and generating data to view and restore.
 * StartRun shows the iCloud login at step 0, and ShowProgressSuccess moves the flow forward. A
 * finished login starts the view model's run, the file list fills the selection view, and a
 * finished selection sets the encrypt type before showing the key view at step 3. OperateChanged
 * and UpdateProgress map the current operation to a step and its progress text.
 * ShowErrorResultView and GetResultViewModel mark the failed step and build the dialog for it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using ICareFone.ViewModel;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewDataItemModels;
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
    public class ICloudBackupViewHelper : KeyViewerHelperBase
    {
        #region base

        /// <summary>
        /// Created by StartRun and used again by OperateChanged and ShowProgressSuccess, so both
        /// depend on StartRun having run first.
        /// </summary>
        protected ICloudLogin _iCloudLogin;
        /// <summary>
        /// A single selection view for the helper's lifetime. InitViewData binds it to the view
        /// model, and ShowProgressSuccess fills it with the file list.
        /// </summary>
        private ICloudBackups _backupsView = new ICloudBackups();



        public override void InitViewData(AppBaseViewModel<TransferViewData> viewModel)
        {
            // Sets six steps, indices 0 to 5. Step 3 has no case in OperateChanged or
            // UpdateProgress; only ShowProgressSuccess switches to it.
            InitProgressAndViewModel(viewModel, 6);
            _backupsView.ViewModel = viewModel;
        }

        internal override void UpdateUI()
        {
            if (this.ViewData.ProgressInfos.Count > 0)
            {

                string tempPleaseRed = AppViewHelper.GetAppResourceStr(StrKey.Please_do_not_sync_data_while_using_this_feature_t);
                string tempWeValue = AppViewHelper.GetAppResourceStr(StrKey.We_value_your_privacy_and_data_security_and_won_t_);

                string tempPleaseRed1 = AppViewHelper.GetAppResourceStr(StrKey.Please_do_not_sync_data_while_using_this_feature_t);
                string tempWeValue1 = AppViewHelper.GetAppResourceStr(StrKey.We_value_your_privacy_and_data_security_and_won_t_);

                // Step 0 lists the two notes exactly as fetched, while step 2 below adds the "1."
                // and "2." prefixes itself.
                this.SetProgressInfoResource(0, StrKey.icloud_login, new List<string>() { tempPleaseRed1, tempWeValue1 }, " ");
                // Step 1 shows only the privacy note, so any "2." in it becomes "1.". EN2_1 below
                // does the same for step 4.
                this.SetProgressInfoResource(1, StrKey.Download_backup_data, new List<string>() { tempWeValue.Replace("2.","1.") },StrKey.icloud_downloading_backup);
                this.SetProgressInfoResource(2, StrKey.Select_backup_history, new List<string>() { "1." + tempPleaseRed, "2." + tempWeValue }, "");
                // Step 3 has no notes.
                this.SetProgressInfoResource(3, StrKey.verify_whatsApp_backup_account, new List<string>() { }, " ");

                string EN2_1 = AppViewHelper.GetAppResourceStr(StrKey.We_value_your_privacy_and_data_security_and_won_t_).Replace("2.","1.");
                this.SetProgressInfoResource(4, StrKey.icloud_decompress_backup, new List<string>() { EN2_1 }, StrKey.decompressing_backup);
                // Step 5 is given status text already looked up from resources, whereas steps 1
                // and 4 pass a StrKey.
                this.SetProgressInfoResource(5, StrKey.generate_backup_for_view_and_restore, new List<string>(), AppViewHelper.GetAppResourceStr(StrKey.generating_backup_for_view_and_restore));
            }

            // Unlike the Google helper, this class sets no KeyDescriptString.
            this.ViewData.VerifyPhoneDescriptString = string.Format(AppViewHelper.GetAppResourceStr(StrKey.Android_to_ios_verify_WhatsApp_account));
        }



        internal override void StartRun()
        {
            _iCloudLogin = new ICloudLogin(ViewModel);
            ChangeProgress(0, null, _iCloudLogin);
        }

        internal override void OperateChanged(VMArg<object, bool> arg2)
        {
            switch (this.CurrentTransferView.CurrentOperate)
            {
                // The Signin_to_Google_Drive operation maps to the iCloud login step, and
                // ShowProgressSuccess treats it the same way.
                case EnumOperateType_Transfer.Signin_to_Google_Drive:
                    this.ChangeProgress(0, null, this._iCloudLogin);
                    return;
                case EnumOperateType_Transfer.GetiCloudFilesList:
                    this.ChangeProgress(1, null, this.GetAnimationView());
                    return;
                case EnumOperateType_Transfer.iCloudWaiting_Users_Selet_Files:
                    this.ChangeProgress(2, null, this._backupsView);
                    return;
                case EnumOperateType_Transfer.PostDecrypt:
                    this.ChangeProgress(4, null, this.GetAnimationView());
                    return;
                case EnumOperateType_Transfer.PostGenerateData:
                    // Here step 5 gets false as the fourth ChangeProgress argument, but not when
                    // ShowProgressSuccess switches to the same step.
                    this.ChangeProgress(5, null, this.GetAnimationView(),false);
                    return;
                default:
                    return;
            }
        }

        internal override void UpdateProgress(double percent, RunInfo arg)
        {
            // base.UpdateProgress is not called here. Only steps 1, 4 and 5 get percentage text,
            // and every other operation is ignored.
            switch (this.CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.GetiCloudFilesList:
                    this.ViewData.ProgressInfos[1].Progress = AppViewHelper.FormattedProgress(percent);
                    return;
                case EnumOperateType_Transfer.PostDecrypt:
                    this.ViewData.ProgressInfos[4].Progress = AppViewHelper.FormattedProgress(percent);
                    return;
                case EnumOperateType_Transfer.PostGenerateData:
                    this.ViewData.ProgressInfos[5].Progress = AppViewHelper.FormattedProgress(percent);
                    return;
                default:
                    return;
            }
        }

        internal override void ShowErrorResultView(int iresult, RunInfo arg2)
        {
            base.ShowErrorResultView(iresult, arg2);
            // Only the GetiCloudFilesList and GetiCloudDevice failures get a retry action. The
            // decrypt, data generation and PreDownloadiCloudFiles failures open the dialog without
            // one, and other operations get only the base handling.
            switch (this.CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.GetiCloudFilesList:
                case EnumOperateType_Transfer.GetiCloudDevice:
                    this.SetCurrentErrorProgress(1);
                    CurrentTransferView.ShowErrorResultView(actRetryStartRun, funcGetResultModel, EnumOperateType_Transfer.NONE);
                    return;
                case EnumOperateType_Transfer.PostDecrypt:
                    this.SetCurrentErrorProgress(4);
                    CurrentTransferView.ShowErrorResultView(null, funcGetResultModel, EnumOperateType_Transfer.NONE);
                    return;
                case EnumOperateType_Transfer.PostGenerateData:
                    this.SetCurrentErrorProgress(5);
                    CurrentTransferView.ShowErrorResultView(null, funcGetResultModel, EnumOperateType_Transfer.NONE);
                    return;
                case EnumOperateType_Transfer.PreDownloadiCloudFiles:
                    // A PreDownloadiCloudFiles failure is marked on step 3, the key step that
                    // ShowProgressSuccess shows after that operation.
                    this.SetCurrentErrorProgress(3);
                    CurrentTransferView.ShowErrorResultView(null, funcGetResultModel, EnumOperateType_Transfer.NONE);
                    return;
            }
            return;
        }

        /// <summary>
        /// Builds the error dialog according to the failed operation, setting the title,
        /// description and button text in each case. An operation with no case returns a
        /// DialogModel with nothing set here.
        /// </summary>
        internal override DialogModel GetResultViewModel(int iresult, string currentDeviceid, EnumOperateType_Transfer currentOper, RunInfo arg2)
        {
            DialogModel dialogModel = new DialogModel();
            // These locals are used only by the GetiCloudFilesList case; the other cases write
            // directly to the model.
            string title = "";
            string yesContent = AppViewHelper.GetAppResourceStr(StrKey.try_again_button);
            string discriptionMain = "";
            switch(currentOper)
            {
                case EnumOperateType_Transfer.GetiCloudDevice:
                    // int.MaxValue selects the free-space message, filled with the root of the iOS
                    // backup folder and MinRequiredSpace formatted by ToStorage. Any other code
                    // gets the generic failure title.
                    if (iresult == int.MaxValue)
                    {
                        dialogModel.Title = AppViewHelper.GetAppResourceStr(StrKey.downloading_failed);
                        dialogModel.DescriptionMain = string.Format(AppViewHelper.GetAppResourceStr(StrKey.free_up_space), DirectoryHelper.GetPathRoot(ViewData.IOSBackupfolder,false), StorageExtension.ToStorage(ViewData.MinRequiredSpace));
                        dialogModel.YesContent = AppViewHelper.GetAppResourceStr(StrKey.try_again_button);
                    }
                    else
                    {
                        dialogModel.Title = AppViewHelper.GetAppResourceStr(StrKey.failed_get_whatsApp_data_from_android_source_device);
                        dialogModel.YesContent = AppViewHelper.GetAppResourceStr(StrKey.try_again_button);
                    }
                    break;
                case EnumOperateType_Transfer.GetiCloudFilesList:
                    switch(iresult)
                    {
                        // -5 gives the no-data title and the download-first description. -1 to -4
                        // give the network error with the feedback link, and every other code gets
                        // the unknown-error text. For example, iresult -3 takes the network
                        // branch.
                        case -5:
                            title = AppViewHelper.GetAppResourceStr(StrKey.icloud_backup_notdata);
                            discriptionMain = AppViewHelper.GetAppResourceStr(StrKey.icloud_downloadfirst);
                            break;
                        case -4:
                        case -3:
                        case -2:
                        case -1:
                            title = AppViewHelper.GetAppResourceStr(StrKey.downloading_failed);
                            this.SetHyperlink(dialogModel, currentDeviceid, StrKey.network_error, StrKey.feedback_link);
                            break;
                        default:
                            title = AppViewHelper.GetAppResourceStr(StrKey.downloading_failed);
                            this.SetHyperlink(dialogModel, currentDeviceid, StrKey.unknown_error_occured, StrKey.feedback_link);
                            break;
                    }

                    // These are written after the inner switch so every branch shares them.
                    // discriptionMain is still "" outside the -5 branch.
                    dialogModel.Title = title;
                    dialogModel.DescriptionMain = discriptionMain;
                    dialogModel.YesContent = yesContent;
                    break;
                case EnumOperateType_Transfer.PostDecrypt:
                    dialogModel.Title = AppViewHelper.GetAppResourceStr(StrKey.icloud_decrypt_failed);
                    this.SetHyperlink(dialogModel, currentDeviceid, StrKey.unknown_error_occured, StrKey.feedback_link);
                    break;
                case EnumOperateType_Transfer.PostGenerateData:
                    dialogModel.Title = AppViewHelper.GetAppResourceStr(StrKey.generate_restore_data_failed);
                    this.SetHyperlink(dialogModel, currentDeviceid, StrKey.unknown_error_occured, StrKey.feedback_link);
                    break;
                case EnumOperateType_Transfer.PreDownloadiCloudFiles:
                    // This case gets only a title, with no button text and no hyperlink.
                    dialogModel.Title = AppViewHelper.GetAppResourceStr(StrKey.failed_get_whatsApp_data_from_android_source_device);
                    break;

            }
            return dialogModel;
        }

        internal override void ShowProgressSuccess(RunInfo arg2)
        {
            switch (this.CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.Signin_to_Google_Drive:
                case EnumOperateType_Transfer.GoogleLoginSuccess:
                case EnumOperateType_Transfer.StartAuthProcess:
                    // After login: finish the login view, show the animation at step 1, start the
                    // view model's run, then show ICloudLogin.LastLogonAccount with false as the
                    // second argument.
                    this._iCloudLogin.CompleteLogin(arg2);
                    this.ChangeProgress(1, null, this.GetAnimationView());
                    (this.ViewModel as ICloudViewModel<TransferViewData>).StartRun();
                    CurrentTransferView.ShowGoogleAccount(iCareFone4SocialApp.Views.Transfer.ICloudLogin.LastLogonAccount, false);
                    break;
                case EnumOperateType_Transfer.iCloudWaiting_Users_Selet_Files:
                    {
                        // The files come from the view model's ICloudFiles, and SetData fills the
                        // selection view before step 2 shows it.
                        List<FileModel> files = (this.ViewModel as ICloudViewModel<TransferViewData>).ICloudFiles;
                        this._backupsView.SetData(files);
                        this.ChangeProgress(2, null, this._backupsView);
                        break;
                    }
                case EnumOperateType_Transfer.PreDownloadiCloudFiles:
                    {
                        (this.ViewModel as ICloudViewModel<TransferViewData>).SetEncryptType();
                        // SetEncryptType on the view model runs first. Then the selection is
                        // completed and the key view is shown at step 3, with false as the fourth
                        // argument.
                        this._backupsView.CompleteSelection(arg2);
                        this.ChangeProgress(3, null, this.GetKeyView(),false);
                        break;
                    }
                case EnumOperateType_Transfer.PostDecrypt:
                    this.ChangeProgress(4, null, this.GetAnimationView());
                    break;
                case EnumOperateType_Transfer.PostGenerateData:
                    this.ChangeProgress(5, null, this.GetAnimationView());
                    break;
            }
            return;
        }

        internal override void ShowSuccessView()
        {
            // Ends the flow on the same backup success view as the other helpers, passing this
            // helper's ViewData.
            MainWindow.ChangeView(new BackupSuccessView(ViewData));
        }
        #endregion
    }
}
