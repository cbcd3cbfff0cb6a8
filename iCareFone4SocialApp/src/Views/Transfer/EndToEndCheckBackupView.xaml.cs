using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.ViewDataModels;
using System.Windows;

namespace iCareFone4SocialApp.Views.Transfer
{
    /// <summary>
    /// First step of the end-to-end Android to iPhone transfer: asks the user to back the chats up on
    /// the phone with the 64-digit key, then lets the run list the phone's backups.
    /// </summary>
    public partial class EndToEndCheckBackupView : ViewsBase
    {
        private AppBaseViewModel<TransferViewData> _transferVM;

        public EndToEndCheckBackupView(AppBaseViewModel<TransferViewData> viewModel)
        {
            InitializeComponent();
            _transferVM = viewModel;
            SetCurrentDeviceid(_transferVM.ViewData.DeviceID1);
            tbTip.BBCode = AppViewHelper.GetAppResourceStr("create_whatsApp_backup");
        }

        private void BtnNext_Click(object sender, RoutedEventArgs e)
        {
            CheckDeviceRunViewModel(() =>
            {
                (_transferVM as TransferEndToEndAndToIosViewMode<TransferViewData>).CheckBackup();
            });
        }
    }
}
