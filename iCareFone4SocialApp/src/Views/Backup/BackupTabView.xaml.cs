/*
 * Hosts the backup source tabs. A content presenter shows the device backup view at start-up and
 * is refilled with a new view whenever a radio button is checked, chosen by that button's Tag.
 */
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.Helpers;
using System.Windows;
using System.Windows.Controls;
using TS.Common.Helper;
using TS.Foundation.Data;

namespace iCareFone4SocialApp.Views.Backup
{
    /// <summary>
    /// BackupTabView.xaml 的交互逻辑
    /// </summary>
    public partial class BackupTabView : ViewsBase
    {
        public BackupTabView()
        {
            // InitializeComponent must run before cpBody can be assigned.
            InitializeComponent();
            //备份视图默认显示
            cpBody.Content = new SelectBackupDeviceView();
        }

        /// <summary>
        /// Each check creates a new view, so any state in the tab shown before is discarded. The
        /// IsLoaded guard ignores Checked events raised while the XAML is still loading.
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            //判断控件是否加载完成，防止未初始化但是处理已触发事件的情况
            if (IsLoaded)
            {
                var rb = sender as RadioButton;
                if (rb == null)
                {
                    return;
                }

                var tag = rb.Tag;
                if (tag != null)
                {
                    var tagStr = tag as string;

                    // Tag "1" selects the device view, "2" Google Drive and "3" iCloud. An unknown
                    // tag, a non-string tag (which becomes null here) or a missing tag all fall
                    // back to the device view.
                    switch (tagStr)
                    {
                        case "1":
                            cpBody.Content = new SelectBackupDeviceView();
                            break;
                        case "2":
                            cpBody.Content = new GoogleDriveBackupView();
                            break;
                        case "3":
                            cpBody.Content = new ICouldDriveBackupView();
                            break;
                        default:
                            cpBody.Content = new SelectBackupDeviceView();
                            break;
                    }
                }
                else
                {
                    cpBody.Content = new SelectBackupDeviceView();
                }
            }
        }
    }
}
