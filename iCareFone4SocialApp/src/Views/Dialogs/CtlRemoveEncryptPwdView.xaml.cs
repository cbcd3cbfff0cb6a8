/*
 * Lets the user remove password protection by re-entering the account password. Typing clears the
 * error state and enables the remove button only while text is present. The remove click compares
 * the text with the current registered user's password. On a match it deletes the stored MD5 data,
 * reports the event, closes the dialog and navigates to the Backup function.
 */
using System.Windows.Media;
using CommonRegister.Helpers;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.ViewDataModels;

namespace iCareFone4SocialApp.Views.Dialogs
{
    /// <summary>
    /// CtlRemoveEncryptPwdView.xaml 的交互逻辑
    /// </summary>
    public partial class CtlRemoveEncryptPwdView : ViewsBase
    {
        private TransferViewData _ViewData = new TransferViewData();

        public CtlRemoveEncryptPwdView()
        {
            InitializeComponent();
            this.DataContext = _ViewData;
        }

        private void Txt_PasswrodTip_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // TextChanged can fire during initialization, before the view is loaded; edits are
            // ignored until then.
            if (!this.IsLoaded)
            {
                return;
            }
            // Clears the error code set by a failed attempt and restores the normal icon colour.
            _ViewData.ResultValue = 0;

            TS.ControlLib.Helpers.AttachedHelper.SetIconBrush(txt_Registration_Code,
                new SolidColorBrush((Color)ColorConverter.ConvertFromString("#9EA3BA")));

            
            BtnRemove.IsEnabled = txt_Registration_Code.Text.Length > 0;
        }

        private void BtnRemove_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            AppViewHelper.TSButtonClicked(BtnRemove, () =>
            {
                var tempUserInfo = CommonRegister.Helpers.NewRegisterBuyHelper.UserInfo;
                // With no user info there is nothing to compare against, so the click does
                // nothing.
                if (tempUserInfo == null)
                    return;
                var pwd = tempUserInfo?.Password;
                if (txt_Registration_Code.Text == pwd)
                {
                    MD5Crypt.DeleteMD5();

                    // D_WA_General_PasswordProtection_RemoveButton_Done_Enabled
                    // D_WA_Business_General_PasswordProtection_RemoveButton_Done_Enabled
                    var appName = SocialAppsHelper.GetAppName();
                    GAHelper.ReportGA(GAHelper.BP109025, appName);
                }
                else
                {
                    // A mismatch sets the error code and the error icon colour and returns without
                    // closing, so the user can retry.
                    _ViewData.ResultValue = 100019;
                    TS.ControlLib.Helpers.AttachedHelper.SetIconBrush(txt_Registration_Code,
                        new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF8B14")));
 
                    return;
                }
                CloseParentWindow();
                // After removal, the cached encryption flag is reset to null and the function type
                // is switched to Backup. Only then is the navigation view rebuilt.
                CONST.IsBackupListEncrypt = null;
                SocialAppsHelper.CurrentFunType = FunctionTypes.Backup;
                MainWindow.CurrentMain.ChangeToNavigationView();
                MainWindow.CurrentNavigation.ChangeContent();
            }, 300);
        }
    }
}
