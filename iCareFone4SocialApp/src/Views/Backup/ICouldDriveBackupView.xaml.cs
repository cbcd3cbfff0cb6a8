/*
 * Starts an iCloud backup from a single button. The sequence is the same as the Google Drive view:
 * report analytics, create a new iCloud view model and backup helper in the inherited fields, then
 * check the device state to begin the flow.
 */
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.Helpers.BackupHelper;
using iCareFone4SocialApp.ViewDataModels;
using System.Collections.Generic;
using System.Windows;

namespace iCareFone4SocialApp.Views.Backup
{
    /// <summary>
    /// ICouldDriveBackupView.xaml 的交互逻辑
    /// </summary>
    public partial class ICouldDriveBackupView : SelectBaseView
    {

        public ICouldDriveBackupView()
        {
            InitializeComponent();
            
        }

        private void BtnGDBackup_Click(object sender, RoutedEventArgs e)
        {
            var name = SocialAppsHelper.GetAppName();
            // This event is sent before the running check, so it is counted on every click,
            // including clicks that are then ignored.
            GAHelper.ReportGA(GAHelper.BP105002, name + "_iCloud");
            if (_viewModel != null && _viewModel.ViewData.IsRunning)
            {
                return;
            }

            AppViewHelper.TSButtonClicked(btnGDBackup, () =>
            {
                var appCoreFuncName = SocialAppsHelper.GetAppCoreFuncName();
                // The core-function event is sent only when the app maps to a non-zero core
                // function, with iCloud as Label1.
                if (appCoreFuncName != 0)
                {
                    Dictionary<string, string> dic = new Dictionary<string, string>
                        {
                            {"Label1", "iCloud"},
                            {"Label2", "Null"}
                        };
                    GAHelper.CoreFuncReportAsyn(EnumCategoryType.UE49003, appCoreFuncName,
                        EnumActionType.UA11001, dic, "");
                }


                // A new view model replaces the old one. The running check above reads the new one
                // on the next click.
                _viewModel = new ICloudViewModel<TransferViewData>();
                _viewHelper = new ICloudBackupViewHelper();
                _viewModel.CheckDeviceState(null, null);
            }, 300);
           
        }
    }
}
