/*
 * Puts the phone's end-to-end key into an editable box when the view loads, and on Verify checks
 * the typed text before anything runs. Text that fails the check only sets the view data's error
 * result; text that passes has its spaces removed and goes to the view model's key step inside a
 * device run.
 */
using ICareFone.ViewModel.IViewModel;
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.ViewDataModels;
using System.Windows;

namespace iCareFone4SocialApp.Views.Transfer
{
    /// <summary>
    /// The end-to-end key step: shows the 64-digit key read off the phone (or lets the user type it)
    /// and opens the backup with it.
    /// </summary>
    public partial class EndToEndDecryptView : ViewsBase
    {
        private AppBaseViewModel<TransferViewData> _transferVM;

        public EndToEndDecryptView(AppBaseViewModel<TransferViewData> viewModel)
        {
            InitializeComponent();
            _transferVM = viewModel;
            tbTip.BBCode = AppViewHelper.GetAppResourceStr("verify_whatsApp_backup_account");
        }

        protected override void OnViewLoad()
        {
            base.OnViewLoad();
            // Filled on each load, so the box shows the view data's key as it stands when the view
            // appears.
            txtKey.Text = _transferVM.ViewData.AndroidWAEndToEnd64Key;
        }

        private void BtnVerify_Click(object sender, RoutedEventArgs e)
        {
            if (!GetKeyView.CheckKeyIsMatch(txtKey.Text))
            {
                _transferVM.ViewData.ResultValue = (int)ICareFone.ViewModel.Enums.EnumErrorType.E100037;
                return;
            }
            // The check sees the raw text, but the key passed on has every space removed.
            string key = txtKey.Text.Replace(" ", "");
            CheckDeviceRunViewModel(() =>
            {
                (_transferVM as IWhatsappKeyViewModel<TransferViewData>).GenerateWhatsAppKey(key);
            });
        }
    }
}
