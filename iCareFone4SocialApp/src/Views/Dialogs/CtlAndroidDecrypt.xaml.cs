/*
 * Prompts for the password of an encrypted WhatsApp backup and stores it on the view data shared
 * with the key view model. Continue stays disabled until the password box holds non-whitespace
 * text. Continue stores the trimmed password and sets DialogResult to true, while Cancel sets it
 * to false. Either button then closes the host window, so callers can tell the two outcomes apart.
 */
using ICareFone.ViewModel.IViewModel;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.ViewDataModels;
using System.Windows;
using TS.Common.Helper;

namespace iCareFone4SocialApp.Views.Dialogs
{
    /// <summary>
    /// CtlAndroidDecrypt.xaml 的交互逻辑
    /// </summary>
    public partial class CtlAndroidDecrypt : AndroidViewBase
    {
        IWhatsappKeyViewModel<TransferViewData> _viewModel;

        public CtlAndroidDecrypt(IWhatsappKeyViewModel<TransferViewData> viewMode)
        {
            InitializeComponent();
            _viewModel = viewMode;
        }

        /// <summary>
        /// Null until a button closes the dialog, then true for Continue and false for Cancel.
        /// </summary>
        public bool? DialogResult { get; private set; }

        protected override void OnViewLoad()
        {
            base.OnViewLoad();

            btnContinue.IsEnabled = false;
            DataContext = _viewModel.ViewData;
            AppViewHelper.SetFocus(txtPassword, 500);
        }

        private void TSButtonLink_Click(object sender, RoutedEventArgs e)
        {
            WebSiteHelper.OpenWebSite("https://faq.whatsapp.com/general/chats/cant-remember-password-for-encrypted-backup");
        }

        private void BtnContinue_Click(object sender, RoutedEventArgs e)
        {
            AppViewHelper.TSButtonClicked(btnContinue, () =>
            {
                // A whitespace-only password leaves any previously stored value unchanged, but the
                // dialog still reports true.
                if (!string.IsNullOrWhiteSpace(txtPassword.Password))
                {
                    _viewModel.ViewData.BackupCrypt15Pwd = txtPassword.Password.Trim();
                }
                DialogResult = true;
                CloseParentWindow();
            });
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            CloseParentWindow();
        }

        private void TxtPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            btnContinue.IsEnabled = !string.IsNullOrWhiteSpace(txtPassword.Password);
        }
    }
}
