/*
 * Starts a Google Drive backup from a single button. Each accepted click reports an analytics
 * event, creates a new Google backup view model and view helper in the fields inherited from
 * SelectBaseView, and then asks the view model to check the device state, which begins the flow.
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
    /// GoogleDriveBackupView.xaml 的交互逻辑
    /// </summary>
    public partial class GoogleDriveBackupView : SelectBaseView
    {
        public GoogleDriveBackupView()
        {
            InitializeComponent();
            
        }

        private void BtnGDBackup_Click(object sender, RoutedEventArgs e)
        {
            // Clicks are ignored while the operation started by the previous click is still
            // running. On the first click _viewModel is null, so the check passes.
            if (_viewModel != null && _viewModel.ViewData.IsRunning)
            {
                return;
            }

            AppViewHelper.TSButtonClicked(btnGDBackup, () =>
            {

                #region  只有在UI操作的时候去发送GA统计数据
                var appCoreFuncName = SocialAppsHelper.GetAppCoreFuncName();
                // The core-function event is sent only when the app maps to a non-zero core
                // function. Label1 records the Google source.
                if (appCoreFuncName != 0)
                {
                    Dictionary<string, string> dic = new Dictionary<string, string>
                        {
                            {"Label1", "Google"},
                            {"Label2", "Null"}
                        };
                    GAHelper.CoreFuncReportAsyn(EnumCategoryType.UE49003, appCoreFuncName,
                        EnumActionType.UA11001, dic, "");

                }
                #endregion


                // The view model and helper are replaced on every accepted click. The running
                // check above inspects the new _viewModel on the next click.
                _viewModel = new GoogleBackupViewModel<TransferViewData>();
                _viewHelper = new GoogleBackupViewHelper();
                // The flow starts with both arguments set to null.
                _viewModel.CheckDeviceState(null, null);
            }, 300);
        }
    }
}
