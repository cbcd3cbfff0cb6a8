/*
 * Drives a pre-restore screen. On update it shows a note with the iOS backup folder size, and for
 * the GBWhatsApp variant on three transfer types it rewrites the restore text to say WhatsApp.
 * Loading reports an analytics event tagged with the transfer type. The confirm button checks the
 * second device's connect mode and then its Find My iPhone state, and only when both pass does it
 * start RestoreToIOS through CheckDeviceRunViewModel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.ViewDataModels;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.IViewModel;
using TS.Common.Helper;

namespace iCareFone4SocialApp.Views.Transfer
{
    /// <summary>
    /// PromtLogon.xaml 的交互逻辑
    /// </summary>
    public partial class PromtLogon : IOSViewBase
    {
        private IRestoreViewModel<TransferViewData> _viewModel;

        public PromtLogon(IRestoreViewModel<TransferViewData> viewMode)
        {
            this.InitializeComponent();
            _viewModel = viewMode;
        }

        protected override void OnViewUpdateUI()
        {
            base.OnViewUpdateUI();
            // Stays empty when no iOS backup folder is set, giving an empty highlighted value in
            // the note.
            string dirSize = "";
            if (!string.IsNullOrWhiteSpace(_viewModel.ViewData.IOSBackupfolder))
            {
                dirSize = DiskHelper.GetFolderSize(_viewModel.ViewData.IOSBackupfolder).ToStorage();
            }

            dirSize = AppViewHelper.GetColorText(dirSize, " #06CFC8");
            string note1 = string.Format(AppViewHelper.GetAppResourceStr("note_ensure_enough_space"), dirSize);
            //Note
            string note = AppViewHelper.GetColorText(string.Format(AppViewHelper.GetAppResourceStr("note")), "#F77062");
            //ensure enough...
            spaceValue.BBCode = note + AppViewHelper.GetSpaceString() + note1;

            if (SocialAppsHelper.IsGBWhatsApp)
            {
                string transferType = _viewModel.ViewData.TransferType;
                if (transferType == "WATransfer_AtoA" ||
                    transferType == "WATransfer_AtoiOS" ||
                    transferType == "Restore_WAAtoiOS")
                {
                    // Swaps the app's own name in the resource text for WhatsApp.
                    RestoreText.BBCode = AppViewHelper.GetAppResourceStr("logged_in_WhatsApp_before_restoring").Replace(SocialAppsHelper.GetAppName(), "WhatsApp");
                }
            }
        }

        protected override void OnViewLoad()
        {
            base.OnViewLoad();

            // Event BP104054, reported with the current transfer type.
            GAHelper.ReportTransferGA(_viewModel.ViewData.TransferType, GAHelper.BP104054);
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            AppViewHelper.TSButtonClicked(btnLogoned, () =>
            {
                // Both checks use the second device's ID, and the first failed check ends the
                // click without restoring.
                var deviceId = _viewModel.ViewData.DeviceID2;

                if (!IOSDeviceViewHelper.CheckConnectMode(deviceId))
                {
                    return;
                }

                if (!IOSDeviceViewHelper.CheckClosedFindMyIphone(deviceId))
                {
                    return;
                }

                CheckDeviceRunViewModel(() =>
                {
                    // Reached only after both device checks pass.
                    _viewModel.RestoreToIOS();
                });

            });
        }
    }
}
