/*
 * Sets up a four-step Android backup progress view on top of the Android-to-iOS helper, and
 * reports the BP105014 statistic when its view data is initialised. UpdateUI fills each step's
 * title, notes and running caption from app resources, then sets the verify and key tips. When a
 * run finishes, the main window switches to the backup success view built from the same ViewData.
 */
using ICareFone.ViewModel;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.Helpers.TransferHelper;
using iCareFone4SocialApp.ViewDataModels;
using iCareFone4SocialApp.Views.Backup;
using System.Collections.Generic;
using TS.Foundation.Business.Logs;
using TS.Foundation.Data;

namespace iCareFone4SocialApp.Helpers.BackupHelper
{
    /// <summary>
    /// Android backup helper: four steps on top of the Android-to-iOS flow.
    /// </summary>
    public class BackupAndoridViewHelper : AndToIosViewHelper
    {
        #region showdata
        public override void InitViewData(AppBaseViewModel<TransferViewData> viewModel)
        {
            // Four steps; the indexes 0 to 3 set in UpdateUI must stay within this count.
            InitProgressAndViewModel(viewModel, 4);
            GAHelper.ReportGA(GAHelper.BP105014, "");
        }
        internal override void UpdateUI()
        {
            // With an empty progress list, the step titles are skipped, but the verify and key
            // tips below are still set.
            if (ViewData.ProgressInfos.Count > 0)
            {
                string defaultNotifiction = AppViewHelper.GetAppResourceStr("donot_disconnect_device_during_backup_process");
                string defaultNote = AppViewHelper.GetAppResourceStr("note_2");

                // The first step has no notes and no running description.
                SetProgressInfoResource(0, "create_whatsApp_backup", new List<string> { }, "");
                SetProgressInfoResource(1, "get_whatsApp_data_from_backed_up_device", new List<string> { defaultNotifiction, defaultNote }, "getting_WhatsApp_data_from_android_source_device");
                SetProgressInfoResource(2, "verify_whatsApp_backup_account", new List<string> { defaultNotifiction, defaultNote }, " ");
                SetProgressInfoResource(3, "generate_backup_for_view_and_restore", new List<string> { defaultNotifiction, defaultNote }, "");
            }

            ViewData.VerifyPhoneDescriptString = string.Format(AppViewHelper.GetAppResourceStr("Android_to_ios_verify_WhatsApp_account"));
            // The key tip is set only for WhatsApp; for other apps, KeyDescriptString keeps
            // whatever value ViewData already holds.
            if (ICareFone.ViewModel.Helpers.SocialAppsHelper.IsWhatsApp)
            {
                ViewData.KeyDescriptString = string.Format(AppViewHelper.GetAppResourceStr("The_key_verification_is_only_available_if_you_enab"));
            }
        }

        internal override void ShowSuccessView()
        {
            MainWindow.ChangeView(new BackupSuccessView(ViewData), true);
        }
        #endregion showdata 



    }
}
