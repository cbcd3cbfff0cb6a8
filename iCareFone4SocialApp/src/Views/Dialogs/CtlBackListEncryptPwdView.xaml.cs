/*
 * Sets or changes the password that guards the backup list, going through MD5Crypt. In set mode
 * the user types the new password twice. In change mode the old password is also compared, as an
 * MD5Encrypt result, with the stored record. OnViewLoad reads that record only when its JSON file
 * exists. Field handlers put a result code on the shared view data and colour the boxes at fault,
 * and any typing clears both. Confirm repeats the checks, then passes the password and hint to
 * WriteMD5 and reports an analytics event.
 */
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewDataModels;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.ViewDataModels;
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using TS.ControlLib.Helpers;

namespace iCareFone4SocialApp.Views.Dialogs
{
    /// <summary>
    /// CtlBackListEncryptPwdView.xaml 的交互逻辑
    /// </summary>
    public partial class CtlBackListEncryptPwdView : ViewsBase
    {
        public bool? DialogResult { get; private set; }
        /// <summary>
        /// True for first-time setup, false for changing an existing password. The flag picks the
        /// labels, decides whether the old password is verified, and decides which boxes must be
        /// filled before Confirm is enabled.
        /// </summary>
        public bool IsSetPagePwd { get; set; } = true;
        private TransferViewData _ViewData = new TransferViewData();

        /// <summary>
        /// Starts as an empty record. In change mode OnViewLoad replaces it when the file exists,
        /// and the later null checks read it again if it ends up null.
        /// </summary>
        BackupListMD5 backupListMD = new BackupListMD5();

        public CtlBackListEncryptPwdView(bool isSetPagePwd = true)
        {
            InitializeComponent();

            this.IsSetPagePwd = isSetPagePwd;
            // The old-password box gets the bare mode flag as its DataContext, so anything bound
            // inside it sees only that bool.
            this.txt_Passwrod_Old.DataContext = IsSetPagePwd;
            this.DataContext = _ViewData;
        }

        protected override void OnViewUpdateUI()
        {
            if (IsSetPagePwd)
            {
                AttachedHelper.SetText(this.txt_Passwrod_First, AppViewHelper.GetAppResourceStr("password"));
                AttachedHelper.SetText(this.txt_Passwrod_Again, AppViewHelper.GetAppResourceStr("confirm_password"));
            }
            else
            {
                AttachedHelper.SetText(this.txt_Passwrod_First, AppViewHelper.GetAppResourceStr("new_password"));
                AttachedHelper.SetText(this.txt_Passwrod_Again, AppViewHelper.GetAppResourceStr("confirm_new_password"));
            }
        }

        protected override void OnViewLoad()
        {
            if (!IsSetPagePwd)
            {
                // The file sits beside the entry assembly. Skipping the read when the file is
                // absent keeps the empty default record.
                var readFile = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), MD5Crypt.JSONFILENAME);
                if (File.Exists(readFile))
                    backupListMD = MD5Crypt.ReadMD5();
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.CloseParentWindow();
        }

        private void BtnConfirm_Click(object sender, RoutedEventArgs e)
        {
            AppViewHelper.TSButtonClicked(this.btnConfirm, () =>
            {
                string pwd_first = this.txt_Passwrod_First.Password;
                string pwd_again = this.txt_Passwrod_Again.Password;

                // The old password is checked again here, in change mode with its box visible,
                // because LostFocus may never have fired for that box.
                if (!IsSetPagePwd && this.txt_Passwrod_Old.Visibility == Visibility.Visible)
                {
                    if (backupListMD == null)
                        backupListMD = MD5Crypt.ReadMD5();
                    if (backupListMD.BackupListMD5Pwd != MD5Crypt.MD5Encrypt(this.txt_Passwrod_Old.Password))
                    {
                        _ViewData.ResultValue = 100026;
                        this.txt_Passwrod_Old.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF8B14"));
                        return;
                    }
                }
                // Both new entries must match exactly. PasswordChanged enables Confirm only when
                // every required box holds 8 to 16 characters.
                if (pwd_first != pwd_again)
                {
                    _ViewData.ResultValue = 100019;
                    this.txt_Passwrod_First.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF8B14"));
                    this.txt_Passwrod_Again.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF8B14"));
                    return;
                }
                // The second entry equals the first at this point and is stored together with the
                // hint text. The analytics event that follows tells setup apart from change.
                MD5Crypt.WriteMD5(pwd_again, this.txt_PasswrodTip.Text);
                string appName = SocialAppsHelper.GetAppName();
                if (IsSetPagePwd)
                {
                    GAHelper.ReportGA(GAHelper.BP109023, appName);
                }
                else
                {
                    GAHelper.ReportGA(GAHelper.BP109024, appName);
                }
                DialogResult = true;
                CloseParentWindow();
            });
        }

        private void Txt_Passwrod_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!this.IsLoaded)
                return;
            // Spaces are blocked in every box using this handler, and Ctrl+V is blocked in all of
            // them except the hint box.
            if (e.Key == Key.Space)
                e.Handled = true;
            if (e.Key == Key.V && Keyboard.Modifiers == ModifierKeys.Control)
            {
                if (!sender.Equals(this.txt_PasswrodTip))
                    e.Handled = true;
            }
        }

        /// <summary>
        /// Validates the box that lost focus and stops at the first problem. An empty box clears
        /// the code, and fewer than 8 or more than 16 characters sets a length code. After that the
        /// old box is checked against the stored record and the confirm box against the first
        /// entry. For example, a 20-character entry yields 100024 without any record check.
        /// </summary>
        private void Txt_Passwrod_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!this.IsLoaded)
                return;
            PasswordBox tb = sender as PasswordBox;
            if (tb.Password.Length == 0)
            {
                _ViewData.ResultValue = 0; return;
            }
            if (tb.Password.Length < 8)
            {
                _ViewData.ResultValue = 100034; return;
            }
            if (tb.Password.Length > 16)
            {
                _ViewData.ResultValue = 100024; return;
            }
            if (tb.Equals(this.txt_Passwrod_Old) && this.txt_Passwrod_Old.Visibility == Visibility.Visible)
            {
                if (backupListMD == null)
                    backupListMD = MD5Crypt.ReadMD5();
                if (backupListMD.BackupListMD5Pwd != MD5Crypt.MD5Encrypt(tb.Password))
                {
                    _ViewData.ResultValue = 100026;
                    this.txt_Passwrod_Old.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF8B14"));
                    return;
                }
            }
            // A mismatch is reported only when focus leaves the confirm box, so a half-typed first
            // entry is not flagged early.
            if (tb.Equals(this.txt_Passwrod_Again) && this.txt_Passwrod_First.Password != this.txt_Passwrod_Again.Password)
            {
                _ViewData.ResultValue = 100019;
                this.txt_Passwrod_First.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF8B14"));
                this.txt_Passwrod_Again.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF8B14"));
                return;
            }
        }

        /// <summary>
        /// Any edit clears the code and resets all three borders to the neutral colour, then works
        /// out again whether Confirm is enabled.
        /// </summary>
        private void Txt_Passwrod_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (!this.IsLoaded)
                return;
            _ViewData.ResultValue = 0;
            this.txt_Passwrod_Old.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#9EA3BA"));
            this.txt_Passwrod_First.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#9EA3BA"));
            this.txt_Passwrod_Again.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#9EA3BA"));

            // Set mode ignores the old-password box. For example, entries of 8 and 17 characters
            // keep Confirm disabled.
            if (IsSetPagePwd)
            {
                this.btnConfirm.IsEnabled = (txt_Passwrod_First.Password.Length >= 8 && txt_Passwrod_First.Password.Length <= 16
                     && txt_Passwrod_Again.Password.Length >= 8 && txt_Passwrod_Again.Password.Length <= 16) ? true : false;
                return;
            }
            // Change mode also requires the old password to hold 8 to 16 characters.
            this.btnConfirm.IsEnabled = (txt_Passwrod_Old.Password.Length >= 8 && txt_Passwrod_Old.Password.Length <= 16
                && txt_Passwrod_First.Password.Length >= 8 && txt_Passwrod_First.Password.Length <= 16
                && txt_Passwrod_Again.Password.Length >= 8 && txt_Passwrod_Again.Password.Length <= 16) ? true : false;
        }
    }
}
