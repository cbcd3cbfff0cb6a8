/*
 * Shows the result screen after a backup or restore finishes, and wires its buttons to navigation,
 * sharing and analytics. OnViewUpdateUI reads the global function type from SocialAppsHelper to
 * choose the title, the message and which controls are visible. The device names come from the
 * TransferViewData passed to the constructor. The click handlers move the main window to the
 * restore flow, the backup viewer, or back to the navigation or analysis view, and report
 * analytics events along the way.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using iCareFone4SocialApp.Views.Restore;
using iCareFone4SocialApp.Helpers;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using iCareFone4SocialApp.ViewDataModels;
using ICareFone.ViewModel.ViewDataModels;
using TS.Common.Helper;
using TS.Foundation;
using TS.Foundation.Data;
using TS.Foundation.Data.Backup;
using TS.Foundation.Data.Device;

namespace iCareFone4SocialApp.Views.Backup
{
    /// <summary>
    /// BackupSuccessView.xaml 的交互逻辑
    /// </summary>
    public partial class BackupSuccessView : ViewsBase
    {
        /// <summary>
        /// Set once by the constructor. OnViewUpdateUI casts it to BackupViewData to read
        /// DeviceName1 before it checks the function type, so the object passed in must be that
        /// subtype.
        /// </summary>
        TransferViewData _viewData;
        private BackupListView backupview = new BackupListView();

        public BackupSuccessView(TransferViewData viewData)
        {
            InitializeComponent();
            _viewData = viewData;
        }

        protected override void OnViewUpdateUI()
        {
            // The share row is collapsed in the build where the CONST flag is set and shown in
            // every other build.
            share.Visibility = CONST.IsNiuXueZhangTransferApp ? Visibility.Collapsed : Visibility.Visible;
            base.OnViewUpdateUI();
            //备份和还原路径的提示语
            string deviceName1 = AppViewHelper.GetColorText((_viewData as BackupViewData).DeviceName1, "#06CFC8");
            string deviceName2 = AppViewHelper.GetColorText(_viewData.DeviceName2, "#06CFC8");
            if (SocialAppsHelper.CurrentFunType == ICareFone.ViewModel.Enums.FunctionTypes.Restore)
            {
                //还原成功提示语
                tsTitle.BBCode = string.Format(AppViewHelper.GetAppResourceStr("restore_successful"));

                // The message is the formatted restore text, then the helper's space string, then
                // the share prompt. The backup branch builds its message in the same way.
                tsInfo.BBCode = string.Format(AppViewHelper.GetAppResourceStr("whatsApp_data_has_been_restore"), deviceName2) + AppViewHelper.GetSpaceString() + (string.Format(AppViewHelper.GetAppResourceStr("please_share")));
                // Only the restore branch collapses this button. The backup branch leaves its
                // visibility unchanged.
                backupRestoreAndViewBtn.Visibility = Visibility.Collapsed;

                // The FAQ link appears only after restoring WhatsApp or WhatsApp Business. Every
                // other app type hides it.
                if (SocialAppsHelper.CurrentAppType == RestoreAppType.WhatsAppBusiness || SocialAppsHelper.CurrentAppType == RestoreAppType.WhatsApp)
                {
                    txtFAQ.Visibility = Visibility.Visible;
                }
                else
                {
                    txtFAQ.Visibility = Visibility.Collapsed;
                }
            }
            else if (SocialAppsHelper.CurrentFunType == ICareFone.ViewModel.Enums.FunctionTypes.Backup)
            {
                //当前功能是备份
                //备份完成信息
                tsTitle.BBCode = string.Format(AppViewHelper.GetAppResourceStr("backup_successfully"));

                var device = string.Format(AppViewHelper.GetAppResourceStr("device_backup_successfully"), deviceName1);
                tsInfo.BBCode = device + AppViewHelper.GetSpaceString() + (string.Format(AppViewHelper.GetAppResourceStr("please_share")));
                txtFAQ.Visibility = Visibility.Collapsed;
            }
        }

        public override void OnClickMainWindowGoBackButton(ExecutedRoutedEventArgs obj)
        {
            // In analysis mode, going back returns to the analysis navigation and resets the
            // title. Otherwise it switches to the main navigation and refreshes that view's
            // content.
            if (SocialAppsHelper.IsAnalysis)
            {
                MainWindow.CurrentMain.BackToAnalysisNavigationView();
                MainWindow.CurrentMain.ChangeTitle("view");
            }
            else
            {
                MainWindow.CurrentMain.ChangeToNavigationView();
                MainWindow.CurrentNavigation.ChangeContent();
            }
            
        }

        /// <summary>
        /// Each share handler opens the same product page through a share URL for one social
        /// network.
        /// </summary>
        private void FacebookLink_Click(object sender, RoutedEventArgs e)
        {
            WebSiteHelper.OpenWebSite("http://www.facebook.com/sharer.php?u=https://www.peldabex.net/whatsapp-transfer-backup-restore.html");
        }

        private void LinkedinLink_Click(object sender, RoutedEventArgs e)
        {
            WebSiteHelper.OpenWebSite("http://www.linkedin.com/shareArticle?mini=true&url=https://www.peldabex.net/whatsapp-transfer-backup-restore.html");
        }

        private void TwitterLink_Click(object sender, RoutedEventArgs e)
        {
            WebSiteHelper.OpenWebSite("http://twitter.com/share/?url=https://www.peldabex.net/whatsapp-transfer-backup-restore.html&text=iOS%20WhatsApp%20Transfer,%20Backup%20&%20Restore&via=Peldabex");
        }

        //还原备份
        private void RetoreBackupBtn_Click(object sender, RoutedEventArgs e)
        {
            // The global function type is switched to Restore before the restore view is shown,
            // because views such as this one branch on that value.
            SocialAppsHelper.CurrentFunType = ICareFone.ViewModel.Enums.FunctionTypes.Restore;

            // ChangeToRestoreView receives true when Android is not supported and null when it is.
            if (!SocialAppsHelper.IsSupportAndroid)
            {
                MainWindow.CurrentMain.ChangeToRestoreView(true);
            }
            else
            {
                MainWindow.CurrentMain.ChangeToRestoreView(null);
            }
            MainWindow.CurrentMain.ChangeTitle("");
        }
        //查看备份文件
        private void ViewBackupBtn_Click(object sender, RoutedEventArgs e)
        {
            // The backup must already have been selected elsewhere. If none is selected, a message
            // box is shown and the view stays where it is.
            BackupFileInfo file = SocialAppsHelper.CurrentSelectedBackup;
            var appName = SocialAppsHelper.GetAppName();
            if (file == null)
            {
                iCareFone4SocialApp.Helpers.AppViewHelper.ShowOneButtonMessageBox(
                AppViewHelper.GetAppResourceStr("please_select_backup"));

            }
            else
            {
                if (file.IsIOSBackup)
                {
                    // The LINE build reports an empty label. Every other build reports the app
                    // name with an _iOS suffix.
                    GAHelper.ReportGA(GAHelper.BP109001, CONST.IsLINETransferApp ? "" : appName + "_iOS");
                }
                else
                {
                    GAHelper.ReportGA(GAHelper.BP109001, appName + "_Android");
                }
                // The shared backup viewer is set to View mode before it is shown, so it opens for
                // browsing.
                MainWindow.CurrentViewBackup.ChangeAnalysisType(BackupAnalysisType.View);
                MainWindow.ChangeView(MainWindow.CurrentViewBackup,true);
            }

        }


        private void TxtFAQ_Click(object sender, RoutedEventArgs e)
        {
            // The FAQ target is looked up by the key SocialAppFAQ rather than hard-coded.
            CBSHelper.JumpUserDefineLink("SocialAppFAQ");
        }
    }
}
