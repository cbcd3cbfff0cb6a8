/*
 * Presents a risk warning before a restore and records the user's choice in Result. Continuing
 * closes the dialog, while either backup control opens an external backup link and leaves the
 * dialog open. Cancel handles a close with no choice: it sets Cancel only when neither
 * ContinueRestore nor Backup was chosen earlier.
 */
using System.Windows;
using System.Windows.Input;
using iCareFone4SocialApp.Helpers;
using TS.ControlLib.Controls;

namespace iCareFone4SocialApp.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for CtlIOS27RiskTips.xaml
    /// </summary>
    public partial class CtlIOS27RiskTips : ViewsBase
    {
        public CtlIOS27RiskTips()
        {
            InitializeComponent();
        }

        public IOS27RiskDialogResult Result { get; private set; }

        public void Cancel()
        {
            if (Result != IOS27RiskDialogResult.ContinueRestore &&
                Result != IOS27RiskDialogResult.Backup)
            {
                Result = IOS27RiskDialogResult.Cancel;
            }
        }

        private void ContinueRestore_Click(object sender, RoutedEventArgs e)
        {
            Result = IOS27RiskDialogResult.ContinueRestore;
            CloseParentWindow();
        }

        private void BackupNow_Click(object sender, RoutedEventArgs e)
        {
            OpenIcareFoneBackup();
        }

        private void DownloadLink_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            OpenIcareFoneBackup();
        }

        /// <summary>
        /// Result is set before the jump, so a later Cancel call keeps Backup as the recorded
        /// choice.
        /// </summary>
        private void OpenIcareFoneBackup()
        {
            Result = IOS27RiskDialogResult.Backup;
            CBSHelper.JumpUserDefineLink("iOS27RiskiCareFoneBackup");
        }
    }
}
