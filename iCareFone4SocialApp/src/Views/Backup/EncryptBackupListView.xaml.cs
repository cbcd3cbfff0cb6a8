using System.Windows;
using ICareFone.ViewModel.Enums;
using iCareFone4SocialApp.Helpers;

namespace iCareFone4SocialApp.Views.Backup
{
    /// <summary>
    /// Stands in the backup list's place while the list is locked: the list opens only with the
    /// password saved by CtlBackListEncryptPwdView.
    /// </summary>
    public partial class EncryptBackupListView : ViewsBase
    {
        public EncryptBackupListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Readies the view for another visit: an empty password box and the saved password's tip.
        /// </summary>
        public void FlushedData()
        {
            txtPassword.Password = string.Empty;
            tbError.Visibility = Visibility.Collapsed;
            tbTip.Text = MD5Crypt.ReadMD5().BackupListMD5PwdTip;
        }

        private void TxtPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            tbError.Visibility = Visibility.Collapsed;
            btnUnlock.IsEnabled = txtPassword.Password.Length > 0;
        }

        private void BtnUnlock_Click(object sender, RoutedEventArgs e)
        {
            if (MD5Crypt.ReadMD5().BackupListMD5Pwd != MD5Crypt.MD5Encrypt(txtPassword.Password))
            {
                tbError.Visibility = Visibility.Visible;
                return;
            }
            // Unlocked until the list is locked again (BackupListView's lock button) or the program restarts.
            CONST.IsBackupListEncrypt = true;
            MainWindow.CurrentNavigation.ChangeLeftNavigationBarContent(FunctionTypes.Restore);
        }
    }
}
