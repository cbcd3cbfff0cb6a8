/*
 * Lets the user pick a connected device and back up the current social app's data to the computer,
 * or start a Google Drive backup instead. RefreshDevices fills the device list from the inherited
 * _devices, filtered by the app's platform support, and the selection handler swaps the combo box
 * picture between iPhone, Android and placeholder images. A backup click picks a view model and
 * view helper pair by device type, app and process bitness, may stop Android at a registration
 * check, then passes the device to the inherited CheckDeviceRunViewModel. The CreateRunView
 * override builds the next view from whichever _viewModel and _viewHelper the last click stored,
 * so those two fields are always assigned together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ICareFone.ViewModel.ViewModels.Apps;
using TS.ControlLib.Controls;
using ICareFone.ViewModel.Enums;
using iCareFone4SocialApp.Helpers.BackupHelper;
using iCareFone4SocialApp.ViewDataModels;
using log4net;
using WinDialog = iCareFone4SocialApp.Views.Dialogs.WinDialog;
using TS.ControlLib.Helpers;
using TS.Foundation.Data.AndroidDevice;
using TS.Foundation.Data.Device;
using iCareFone4SocialApp.Views.Dialogs;
using TSComboBox = TS.ControlLib.Controls.TSComboBox;

namespace iCareFone4SocialApp.Views.Backup
{
    /// <summary>
    /// SelectBackupDeviceView.xaml 的交互逻辑
    /// </summary>
    public partial class SelectBackupDeviceView : SelectBaseView
    {
        #region 变量定义

        private ILog log = LogManager.GetLogger("");

        #endregion
        #region 构造函数 初始化

        public SelectBackupDeviceView()
        {
            // The Tag holds the placeholder image shown before any device is chosen;
            // Cb_SelectionChanged restores this same image when the selection is cleared.
            InitializeComponent();
            //为设备选择下拉框的内容区域设置背景图片
            cb.Tag = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/SelectDevice/02.png", UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// Chooses UI text per app flavor; GBWhatsApp gets an Android connection prompt, matching
        /// RefreshDevices, which drops iOS devices for that app.
        /// </summary>
        protected override void OnViewUpdateUI()
        {
            base.OnViewUpdateUI();

            if (ICareFone.ViewModel.Helpers.SocialAppsHelper.IsWhatsAppBusiness)
            {
                backupToComputer2.BBCode = string.Format(iCareFone4SocialApp.Helpers.AppViewHelper.GetAppResourceStr("backup_to_computer_22"));
            }
            else
            {
                backupToComputer2.BBCode = string.Format(iCareFone4SocialApp.Helpers.AppViewHelper.GetAppResourceStr("backup_to_computer_2"));
            }
            if (ICareFone.ViewModel.Helpers.SocialAppsHelper.IsWhatsApp)
            {
                // WhatsApp gets its own margins for the device combo box and the left panel.
                cb.Margin = new Thickness(48, 0, 52, 90);
                spLeftContent.Margin = new Thickness(0, 20, 0, 0);
            }
            if (ICareFone.ViewModel.Helpers.SocialAppsHelper.IsGBWhatsApp)
            {
                cb.Text = iCareFone4SocialApp.Helpers.AppViewHelper.GetAppResourceStr("Please_connect_your_Android_device_to_your_compute");
            }
            else
            {
                cb.Text = iCareFone4SocialApp.Helpers.AppViewHelper.GetAppResourceStr("use_usb_to_connect");
            }
        }

        #endregion

        #region 操作设备 源数据赋值刷新

        protected override void RefreshDevices()
        {
            // Does nothing until the inherited _devices list has been set.
            if (_devices != null)
            {
                var selected = backupDeviceList.SelectedValue;
                // Clearing ItemsSource first makes WPF rebind even when the same list instance is
                // assigned again, because setting a dependency property to its current value
                // raises no change.
                backupDeviceList.ItemsSource = null;
                var iosDevices = _devices;
                // Without Android support only iOS devices are listed; with it, every device is
                // listed except under GBWhatsApp, which drops iOS. Example: one iPhone and one
                // Android phone under GBWhatsApp leaves only the Android phone.
                if (!ICareFone.ViewModel.Helpers.SocialAppsHelper.IsSupportAndroid)
                {
                    iosDevices = _devices.Where(x => x.IsIOSDevice).ToList();
                    backupDeviceList.ItemsSource = iosDevices;
                }
                else
                {
                    var copy = _devices;
                    if (ICareFone.ViewModel.Helpers.SocialAppsHelper.IsGBWhatsApp)
                    {
                        copy = copy.Where(o => !o.IsIOSDevice).ToList();
                    }
                    backupDeviceList.ItemsSource = copy;
                }
                // The enabled state comes from the unfiltered device count, not from the filtered
                // list just bound.
                backupDeviceList.IsEnabled = _devices.Count > 0;
                backupDeviceList.SelectedIndex = 0;
            }
        }
        #endregion
        #region 辅助按钮操作

        private void BtnConUnrecognized_Click(object sender, RoutedEventArgs e)
        {
            // The same guide control is shown in both branches; only its flag differs, set from
            // whether Android is supported.
            if (ICareFone.ViewModel.Helpers.SocialAppsHelper.IsSupportAndroid)
            {
                CtlGuidConnect page = new CtlGuidConnect(true);
                WinDialog.ShowDialog(page, 736, "", true, ResizeMode.NoResize);
            }
            else
            {
                CtlGuidConnect page = new CtlGuidConnect(false);
                WinDialog.ShowDialog(page, 736, "", true, ResizeMode.NoResize);
            }
        }
        
        #endregion
        #region 备份到电脑区域

        private void BtnBackupNow_Click(object sender, RoutedEventArgs e)
        {
            string backupType = ICareFone.ViewModel.Helpers.SocialAppsHelper.GetAppName();
            // This event is reported before the running check, so clicks that are ignored below
            // are still counted.
            iCareFone4SocialApp.Helpers.GAHelper.ReportGA(iCareFone4SocialApp.Helpers.GAHelper.BP105001, backupType);
            // A second click while a backup is running is logged and ignored, so the running view
            // model is not replaced.
            if (_viewModel != null && _viewModel.ViewData.IsRunning)
            {
                log.Warn("BackupNow is running auto return ");
                return;
            }
            iCareFone4SocialApp.Helpers.AppViewHelper.TSButtonClicked(btnBackupNow, delegate
            {
                // A null selection covers both an empty list and an item that is not a device
                // context; either way the user is asked to connect by USB.
                IDeviceContextBase deviceContext = backupDeviceList.SelectedItem as IDeviceContextBase;

                //没有猜到设备
                if (deviceContext == null)
                {
                    iCareFone4SocialApp.Helpers.AppViewHelper.ShowOneButtonMessageBox(iCareFone4SocialApp.Helpers.AppViewHelper.GetAppResourceStr("use_usb_to_connect"));
                    return;
                }
                //发送点击事件
                var coreFuncName = ICareFone.ViewModel.Helpers.SocialAppsHelper.GetAppCoreFuncName();
                if (coreFuncName != EnumCoreFuncNameType.None)
                {
                    Dictionary<string, string> labels = new Dictionary<string, string>()
                    {
                        {"Label1","Device"},
                        {"Label2", iCareFone4SocialApp.Helpers.DeviceBaseViewHelper.GetDeviceBrandAndSystem(deviceContext.DeviceID) },
                    };
                    iCareFone4SocialApp.Helpers.GAHelper.CoreFuncReportAsyn(EnumCategoryType.BackupAndTransfer, coreFuncName, EnumActionType.ButtonClicked, labels);
                }
                //界面跳转
                if (deviceContext is IDeviceContext)
                {
                    _viewModel = new IOSBackupViewModel<TransferViewData>();
                    _viewHelper = new BackupIOSViewHelper();

                    backupType += "_IOS";
                    iCareFone4SocialApp.Helpers.GAHelper.ReportGA(iCareFone4SocialApp.Helpers.GAHelper.BP105002, backupType);
                }
                else if (deviceContext is IAndroidContext)
                {
                    if (ICareFone.ViewModel.Helpers.SocialAppsHelper.IsGBWhatsApp)
                    {
                        //64位使用新备份模块
                        if (Environment.Is64BitProcess)
                        {
                            _viewModel = new EndToEndAndroidBackupViewModel<TransferViewData>();
                            _viewHelper = new EndToEndAndroidBackupHelper();
                        }
                        else
                        {
                            _viewModel = new AndroidBackupViewModel<TransferViewData>();
                            _viewHelper = new BackupAndoridViewHelper();
                        }
                    }
                    else
                    {
                        _viewModel = new AndroidBackupViewModel<TransferViewData>();
                        _viewHelper = new BackupAndoridViewHelper();
                    }

                    backupType += "_Android";
                    iCareFone4SocialApp.Helpers.GAHelper.ReportGA(iCareFone4SocialApp.Helpers.GAHelper.BP105002, backupType);
                    //判断是否已经注册
                    if (!iCareFone4SocialApp.Helpers.AppViewHelper.CheckRegister(() =>
                    {
                        iCareFone4SocialApp.Helpers.GAHelper.ReportGA(iCareFone4SocialApp.Helpers.GAHelper.BP105003);
                        var coreFuncNameBuy = ICareFone.ViewModel.Helpers.SocialAppsHelper.GetAppCoreFuncName();
                        if (coreFuncNameBuy != EnumCoreFuncNameType.None)
                        {
                            Dictionary<string, string> labels = new Dictionary<string, string>()
                        {
                            {"Label1","Premium"},
                            {"Label2", "Pre_AndroidBackup" },
                        };
                            iCareFone4SocialApp.Helpers.GAHelper.CoreFuncReportAsyn(EnumCategoryType.PremiumPopup, coreFuncNameBuy, EnumActionType.Popup, labels);
                        }
                    },
                    () =>
                    {
                        var coreFuncNameBuy = ICareFone.ViewModel.Helpers.SocialAppsHelper.GetAppCoreFuncName();
                        if (coreFuncNameBuy != EnumCoreFuncNameType.None)
                        {
                            Dictionary<string, string> labels = new Dictionary<string, string>()
                        {
                            {"Label1","Premium"},
                            {"Label2", "Pre_AndroidBackup" },
                        };
                            //保存购买归因
                            iCareFone4SocialApp.Helpers.LicenseAttributionCache.SaveLastBuySource("Pre_AndroidBackup");
                            iCareFone4SocialApp.Helpers.GAHelper.CoreFuncReportAsyn(EnumCategoryType.PremiumPopup, coreFuncNameBuy, EnumActionType.BuyMembershipClick, labels);
                        }
                        iCareFone4SocialApp.Helpers.GAHelper.ReportGA(iCareFone4SocialApp.Helpers.GAHelper.BP108004);
                    }))
                    {
                        return;
                    }
                }
                // Logs the device and the transfer type of the view model chosen above before the
                // device check starts.
                TS.Common.Helper.LogHelper.WriteLog($"Start Backup Info:DeviceID1={deviceContext.DeviceID},DeviceName1={deviceContext.NameWithType},Type={_viewModel.ViewData.TransferType}");
                // The device state check runs inside the inherited CheckDeviceRunViewModel, which
                // receives it as a delegate along with a flag set to true.
                CheckDeviceRunViewModel(delegate
                {
                    _viewModel.CheckDeviceState(deviceContext);
                }, true);
            }, 300);

        }

        #endregion

        #region GoogleDrive云备份
        private void btnGoogle_Click(object sender, RoutedEventArgs e)
        {
            // Like the device backup, a click during a running job is ignored.
            if (_viewModel != null && _viewModel.ViewData.IsRunning)
            {
                return;
            }

            _viewModel = new GoogleBackupViewModel<TransferViewData>();
            _viewHelper = new GoogleBackupViewHelper();
            // The Google path checks state without a device argument, so it needs no selection in
            // the device list.
            _viewModel.CheckDeviceState();
        }
        #endregion

        #region 下拉框事件
        private void Cb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is TSComboBox)
            {
                // Only the first newly added item decides the picture; an empty AddedItems means
                // the selection was cleared.
                var item = e.AddedItems.Count > 0 ? e.AddedItems[0] : null;
                if (item != null)
                {
                    if (item is IDeviceContext)
                    {
                        cb.Tag = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/SelectDevice/iphone.png", UriKind.RelativeOrAbsolute));
                    }
                    else if(item is IAndroidContext)
                    {
                        cb.Tag = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/SelectDevice/android.png", UriKind.RelativeOrAbsolute));
                    }

                    // With a device selected the placeholder overlay is hidden; clearing the
                    // selection restores the placeholder image and shows the overlay again.
                    AttachedHelper.SetVisibility(cb, Visibility.Hidden);
                }
                else
                {
                    cb.Tag = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/SelectDevice/02.png", UriKind.RelativeOrAbsolute));
                    AttachedHelper.SetVisibility(cb, Visibility.Visible);
                }
            }
        }
        #endregion
        #region 操作后续view跳转
        protected override ViewsBase CreateRunView()
        {
            // Only the iOS backup model gets the dedicated procedure view; Android, end-to-end and
            // Google models all share TransferView, which receives the helper as a
            // TransferViewHelperBase.
            if (_viewModel is IOSBackupViewModel<TransferViewData>)
            {
                return new IOSBackupProcedureView(_viewModel, _viewHelper);
            }
            else
            {
                return new iCareFone4SocialApp.Views.Transfer.TransferView(_viewModel, _viewHelper as iCareFone4SocialApp.Helpers.TransferHelper.TransferViewHelperBase);
            }
        }
        #endregion
    }
}
