/*
 * Side navigation for the selected app that swaps one ContentPresenter between transfer, backup
 * and restore pages. The five page views are created once per bar instance and reused, so
 * switching tabs does not rebuild them. On load the bar registers itself as
 * MainWindow.CurrentNavigation and shows the page for SocialAppsHelper.CurrentFunType, which
 * HomePageView.OpenleftNavigationBar sets beforehand. ChangeLeftNavigationBarContent writes that
 * same static field back whenever the page changes.
 */
using System.Windows;
using ICareFone.ViewModel.Helpers;
using iCareFone4SocialApp.Views.Transfer;
using iCareFone4SocialApp.Views.Backup;
using iCareFone4SocialApp.Views.Restore;
using ICareFone.ViewModel.Enums;
using iCareFone4SocialApp.Helpers;

namespace iCareFone4SocialApp.Views.Menu
{
	public partial class LeftNavigationBar : ViewsBase
	{
		private SelectDeviceView transferview = new SelectDeviceView();
		private SelectBackupDeviceView backupview = new SelectBackupDeviceView();
		private BackupListView backupListView = new BackupListView();
        private BackupTabView backupTabView = new BackupTabView();
        private EncryptBackupListView encryptBackupListView = new EncryptBackupListView();

		public LeftNavigationBar()
		{
			this.InitializeComponent();
		}
        
        protected override void OnViewUpdateUI()
        {
            base.OnViewUpdateUI();

            //backup select "Select files to Backup" 13 for French ,14 for other
            if (AppViewHelper.LanguageService.GetCurrentLanguageFlag == "fr-FR")
            {
                backupTxt.FontSize = 13;
            }
            else
            {
                backupTxt.FontSize = 14;
            }
        }

        protected override void OnViewLoad()
        {
            base.OnViewLoad();
            MainWindow.CurrentNavigation = this;
            ChangeContent();
        }

        /// <summary>
        /// Clearing cp.Content detaches the current page; OnViewLoad puts one back through
        /// ChangeContent.
        /// </summary>
        protected override void OnviewUnloaded()
        {
            base.OnviewUnloaded();
            this.cp.Content = null;
        }

        /// <summary>
        /// Back navigates to a freshly created HomePageView, not a cached one.
        /// </summary>
        public override void OnClickMainWindowGoBackButton(System.Windows.Input.ExecutedRoutedEventArgs obj)
        {
            MainWindow.ChangeView(new HomePageView(), false);
            MainWindow.CurrentMain.ChangeTitle("");
        }

        private void BtnTransfer_Click(object sender, RoutedEventArgs e)
        {
            ChangeLeftNavigationBarContent(FunctionTypes.Transfer);
        }

        private void BtnBackup_Click(object sender, RoutedEventArgs e)
        {
            ChangeLeftNavigationBarContent(FunctionTypes.Backup);
        }

        /// <summary>
        /// The selected backup is cleared first, so the restore list starts without a preselection.
        /// </summary>
        private void BtnRestore_Click(object sender, RoutedEventArgs e)
        {
            SocialAppsHelper.CurrentSelectedBackup = null;
            SocialAppsHelper.CurrentFunType = FunctionTypes.Restore;
            ChangeLeftNavigationBarContent(FunctionTypes.Restore);
        }
        public void ChangeContent()
        {
				ChangeLeftNavigationBarContent(SocialAppsHelper.CurrentFunType);

            // The Transfer tab and its label are shown only for apps that support Android, for
            // LINE and for GBWhatsApp. Backup, Restore and their labels are always made visible.
            if (SocialAppsHelper.IsSupportAndroid || SocialAppsHelper.IsLine || SocialAppsHelper.IsGBWhatsApp)
            {
                this.btnTransfer.Visibility = System.Windows.Visibility.Visible;
                this.btnTransferTxt.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.btnTransfer.Visibility = System.Windows.Visibility.Collapsed;
                this.btnTransferTxt.Visibility = System.Windows.Visibility.Collapsed;

            }
            this.btnBackup.Visibility = System.Windows.Visibility.Visible;
            this.btnRestore.Visibility = System.Windows.Visibility.Visible;
            this.viewRestoreTxt.Visibility = System.Windows.Visibility.Visible;
            this.backupTxt.Visibility = System.Windows.Visibility.Visible;
        }

        public void ChangeViewAnalysisNavigationBarContent()
        {
        }

        /// <summary>
        /// Stores the type back into SocialAppsHelper, so later loads of the bar reopen the same
        /// page. Restore and ViewChatHistory share one page. When CONST.IsBackupListEncrypt is
        /// false, the encrypted list is refreshed with FlushedData and shown; otherwise the plain
        /// list is shown. Backup shows a tabbed view for WhatsApp and the device picker for other
        /// apps. For any other type, view stays null and the presenter is emptied.
        /// </summary>
        public void ChangeLeftNavigationBarContent(FunctionTypes type)
        {
            SocialAppsHelper.CurrentFunType = type;
            ViewsBase view = null;
            switch (type)
            {
                case FunctionTypes.Restore:
                case FunctionTypes.ViewChatHistory:
                        if (CONST.IsBackupListEncrypt == false)
                        {
                            encryptBackupListView.FlushedData();
                            view = encryptBackupListView;
                        }
                        else
                        {
                            view = backupListView;
                        }
                        // Checking the matching button keeps the tab highlight aligned when the
                        // page is changed from code rather than by a click.
                        this.btnRestore.IsChecked = true;
                        break;
                case FunctionTypes.Backup:
                        if (SocialAppsHelper.IsWhatsApp)
                        {
                            view = backupTabView;
                        }
                        else
                        {
                            view = backupview;
                        }
                        this.btnBackup.IsChecked = true;
                        break;
                case FunctionTypes.Transfer:
                        view = transferview;
                        this.btnTransfer.IsChecked = true;
                        break;
            }
            MainWindow.CurrentMain.ChangeTitle("");
            this.cp.Content = view;
        }

    }
}
