/*
 * Dialog view shown after a key check fails, letting the user re-enter the key, back up again, or
 * close. ShowDialog wraps the view in a styled WinDialog sized to its content and blocks until
 * that window closes. It then returns whatever DialogResult the clicked button's handler stored
 * before closing the window.
 */
using TS.ControlLib.Helpers;
using System.Windows;
using System.Windows.Interop;
using TS.ControlLib.Dialogs;
using TS.ControlLib.Enums;
using System.Windows.Controls;

namespace iCareFone4SocialApp.Views.Dialogs
{
    /// <summary>
    /// CtlBackupVerificationFailed.xaml 的交互逻辑
    /// </summary>
    public partial class CtlBackupVerificationFailed : ViewsBase
    {
        public CtlBackupVerificationFailed()
        {
            InitializeComponent();
        }

        public EnumMessageButton DialogResult { get; private set; }

        public EnumMessageButton ShowDialog(Window owner = null)
        {
            // Cancel is the default, so the close button, or any way of closing the window other
            // than the two choice buttons, reports Cancel.
            this.DialogResult = EnumMessageButton.Cancel;
            var winDialog = new WinDialog()
            {
                Owner = owner ?? Application.Current.MainWindow,
                Content = this,
                Style = this.FindResource("BackupVerificationFailedWindowStyle") as Style
            };
            winDialog.SizeToContent = SizeToContent.WidthAndHeight;
            winDialog.ShowDialog();
            return DialogResult;

        }
        private void ReEnterKey_Click(object sender, RoutedEventArgs e)
        {
            // OK stands for the re-enter-key choice, and the caller checks for it.
            this.DialogResult = EnumMessageButton.OK;
            CloseParentWindow();
        }
        private void BackupAgain_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = EnumMessageButton.BackupAgain;
            CloseParentWindow();
        }
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            CloseParentWindow();
        }
    }
}
