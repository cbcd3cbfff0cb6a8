/*
 * Runs a three-step backup of WhatsApp data from an Android device. InitViewData creates the steps
 * and reports event BP105014 through GAHelper. UpdateUI fills in each step's title, notes and
 * status text from resources. ShowSuccessView replaces the main window content with the backup
 * success screen. Running the steps and switching views come from EndToEndAndToIosViewHelper.
 */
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
using TS.Common.Helper;
using TS.ControlLib.ViewData.Model;
using TS.Foundation.Data;

namespace iCareFone4SocialApp.Helpers.BackupHelper
{
    public class EndToEndAndroidBackupHelper : EndToEndAndToIosViewHelper
    {
        #region implement abstract method
        public override void InitViewData(AppBaseViewModel<TransferViewData> viewModel)
        {
            // The count of 3 is the step count that UpdateUI relies on when it fills indices 0, 1
            // and 2.
            InitProgressAndViewModel(viewModel, 3);
            GAHelper.ReportGA(GAHelper.BP105014);
        }

        internal override void UpdateUI()
        {
            // With no steps, this guard skips all indexed step text. The verify-phone text below
            // is still set in that case.
            if (this.ViewData.ProgressInfos.Count > 0)
            {
                string tempDisconnect = AppViewHelper.GetAppResourceStr(StrKey.donot_disconnect_device_during_backup_process);
                string tempNote_2 = AppViewHelper.GetAppResourceStr(StrKey.note_2);
                this.SetProgressInfoResource(0, StrKey.create_whatsApp_backup, new List<string>(), " ");
                this.SetProgressInfoResource(1, StrKey.get_whatsApp_data_from_backed_up_device, new List<string>() { tempDisconnect, tempNote_2 }, StrKey.getting_WhatsApp_data_from_android_source_device);
                this.SetProgressInfoResource(2, StrKey.verify_whatsApp_backup_account, new List<string>() { tempDisconnect, tempNote_2 }, " ");
            }

            this.ViewData.VerifyPhoneDescriptString = string.Format(AppViewHelper.GetAppResourceStr(StrKey.Android_to_ios_verify_WhatsApp_account));
            if (SocialAppsHelper.IsWhatsApp)
            {
                this.ViewData.KeyDescriptString = string.Format(AppViewHelper.GetAppResourceStr(StrKey.The_key_verification_is_only_available_if_you_enab));
            }
        }

        internal override void ShowSuccessView()
        {
            MainWindow.ChangeView(new BackupSuccessView(ViewData));
        }
        #endregion
    }
}
