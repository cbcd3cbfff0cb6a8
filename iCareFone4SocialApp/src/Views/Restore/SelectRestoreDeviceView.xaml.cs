/*
 * Lets the user pick a connected device to receive the currently selected backup, then starts the
 * matching restore flow. `RefreshDevices` filters the base view's `_devices` by the target
 * platform given to the constructor. The combo selection handler swaps a placeholder image and
 * prompt. The restore button reports analytics and picks a view model and view helper from the
 * backup's platform and the device's type. It then passes through a registration check before
 * initializing the model and running the device check. The `_viewModel` and `_viewHelper` it sets
 * are what `CreateRunView` later uses to choose the run screen. Backup details come from the
 * shared `SocialAppsHelper.CurrentSelectedBackup`.
 */
using ICareFone.ViewModel;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewModels;
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.Helpers.RestoreHelper;
using iCareFone4SocialApp.ViewDataModels;
using iCareFone4SocialApp.Views.Backup;
using iCareFone4SocialApp.Views.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using TS.Common.Helper;
using TS.ControlLib.Controls;
using TS.ControlLib.Helpers;
using TS.Foundation.Data.AndroidDevice;
using TS.Foundation.Data.Device;

namespace iCareFone4SocialApp.Views.Restore
{
    /// <summary>
    /// Interaction logic for SelectRestoreDeviceView.xaml
    /// </summary>
    public partial class SelectRestoreDeviceView : SelectBaseView
    {
        /// <summary>
        /// A null value lists every device, true keeps only iOS devices, and false keeps only
        /// non-iOS devices.
        /// </summary>
        private bool? _isToIOS;
        public SelectRestoreDeviceView(bool? isRestoreToIos) : base()
        {
            InitializeComponent();
            // This is the same placeholder image that `Cb_SelectionChanged` restores when nothing
            // is selected.
            cb.Tag = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/SelectDevice/02.png", UriKind.RelativeOrAbsolute));
            _isToIOS = isRestoreToIos;
        }

        protected override void OnViewUpdateUI()
        {
            base.OnViewUpdateUI();

            // "0MB" is shown when no backup is selected or its folder no longer exists on disk.
            string spaceStorge = "0MB";
            if (SocialAppsHelper.CurrentSelectedBackup != null)
            {
                if (System.IO.Directory.Exists(SocialAppsHelper.CurrentSelectedBackup.Path))
                {
                    spaceStorge = SocialAppsHelper.CurrentSelectedBackup.Size.ToStorage();
                }
            }

            noteTxt.BBCode = AppViewHelper.GetColorText(AppViewHelper.GetAppResourceStr("note"), "#06CFC8") + AppViewHelper.GetSpaceString() + string.Format(AppViewHelper.GetAppResourceStr("note_ensure_enough_space"), spaceStorge);
            if (SocialAppsHelper.IsGBWhatsApp)
            {
                // In GB mode the prompt is replaced only while the list is empty. Outside GB mode
                // the USB prompt is always set.
                if (restoreDeviceList.Items.Count == 0)
                {
                    cb.Text = AppViewHelper.GetAppResourceStr("Please_connect_your_Android_device_to_your_compute");
                }
            }
            else
            {
                cb.Text = AppViewHelper.GetAppResourceStr("use_usb_to_connect");
            }
            AppViewHelper.ShowGBWhatsAppDialog(false);
        }


        public override void OnClickMainWindowGoBackButton(ExecutedRoutedEventArgs obj)
        {
            // `SocialAppsHelper.IsAnalysis` decides whether Back returns to the analysis
            // navigation or the normal navigation view.
            if (SocialAppsHelper.IsAnalysis)
            {
                MainWindow.CurrentMain.BackToAnalysisNavigationView();
                MainWindow.CurrentMain.ChangeTitle("view");
                MainWindow.CurrentViewBackup.ChangeAnalysisType(SocialAppsHelper.CurrentAnalysisType);
            }
            else
            {
                MainWindow.CurrentMain.ChangeToNavigationView();
                MainWindow.CurrentNavigation.ChangeContent();
            }
        }
        protected override void RefreshDevices()
        {
            if (_devices != null)
            {
                try
                {
                    var tag = restoreDeviceList.SelectedValue;

                    // Clearing first matters when `result` is the same `_devices` instance as
                    // before. Without it, assigning that same reference again would not be seen as
                    // a change, and the list would not be rebuilt.
                    restoreDeviceList.ItemsSource = null;

                    // With no restriction the list is used as it stands.
                    var result = _devices;
                    // For example, with `_isToIOS` false and one iPhone plus one Android device
                    // connected, only the Android device stays in the list.
                    if (_isToIOS != null && _isToIOS == true)
                    {
                        result = _devices.Where(x => x.IsIOSDevice).ToList();
                    }
                    else if (_isToIOS != null && _isToIOS == false)
                    {
                        result = _devices.Where(x => !x.IsIOSDevice).ToList();
                    }

                    restoreDeviceList.ItemsSource = result;
                    // The list is disabled when the filter leaves nothing, and the first item is
                    // selected otherwise.
                    restoreDeviceList.IsEnabled = result.Count > 0;
                    restoreDeviceList.SelectedIndex = 0;
                }
                catch (Exception ex)
                {
                    // An exception after the clear above leaves the list with no items source; it
                    // is only logged.
                    LogHelper.WriteErrorLog("RefreshDevices exception:{0},type={1}", ex.Message, this.GetType());
                }
            }
        }
        private void Cb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is TSComboBox)
            {
                // Only the first added item is considered. A deselection has no added items, so it
                // falls to the placeholder branch.
                var selectedItem = e.AddedItems.Count > 0 ? e.AddedItems[0] : null;
                if (selectedItem != null)
                {
                    // A device that is neither `IDeviceContext` nor `IAndroidContext` keeps the
                    // current image, but the overlay is still hidden.
                    if (selectedItem is IDeviceContext)//IOS
                    {
                        cb.Tag = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/SelectDevice/iphone.png", UriKind.RelativeOrAbsolute));
                    }
                    else if (selectedItem is IAndroidContext)//Android
                    {
                        cb.Tag = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/SelectDevice/android.png", UriKind.RelativeOrAbsolute));
                    }
                    AttachedHelper.SetVisibility(cb, System.Windows.Visibility.Hidden);
                }
                else
                {
                    cb.Tag = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/SelectDevice/02.png", UriKind.RelativeOrAbsolute));

                    if (SocialAppsHelper.IsGBWhatsApp)
                    {
                        cb.Text = AppViewHelper.GetAppResourceStr("Please_connect_your_Android_device_to_your_compute");
                    }
                    else
                    {
                        cb.Text = AppViewHelper.GetAppResourceStr("use_usb_to_connect");
                    }

                    AttachedHelper.SetVisibility(cb, System.Windows.Visibility.Visible);
                }
            }
        }

        private void BtnConUnrecognized_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The connection guide gets the same target restriction as this view.
            WinDialog.ShowDialog(new CtlGuidConnect(_isToIOS), 736);
        }

        private void BtnRestoreNow_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // In the LINE transfer app this event is reported with an empty label instead of the
            // app name.
            GAHelper.ReportGA(GAHelper.BP106001, CONST.IsLINETransferApp ? "" : SocialAppsHelper.GetAppName());

            AppViewHelper.TSButtonClicked(btnRestoreNow, () =>
            {
                var source = restoreDeviceList.SelectedItem;
                var deviceContext = source as IDeviceContextBase; //设备
                // With no device selected the user gets the USB prompt, and nothing below runs: no
                // restore analytics, no view model.
                if (deviceContext == null)
                {
                    AppViewHelper.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("use_usb_to_connect"));
                    return;
                }
                EnumCoreFuncNameType funcName = SocialAppsHelper.GetAppCoreFuncName();

                if (funcName != 0)
                {
                    var backFile = SocialAppsHelper.CurrentSelectedBackup;
                    // Missing fields become "Unknown". For example, Model "X" with a null
                    // SocialAppVersion gives Label1 "X_Unknown".
                    string backVersion = string.IsNullOrWhiteSpace(backFile?.Model) ? "Unknown" : backFile.Model;
                    string versionName = string.IsNullOrWhiteSpace(backFile?.SocialAppVersion) ? "Unknown" : backFile.SocialAppVersion;
                    Dictionary<string, string> dic = new()
                    {
                        { "Label1", backVersion + "_" + versionName },//备份设备
                        { "Label2", DeviceBaseViewHelper.GetDeviceBrandAndSystem(deviceContext.DeviceID) },
                        { "Label3", deviceContext.IsIOSDevice ? "iOSRestore" : "AndroidRestore" },
                        { "Label4",  $"{SocialAppsHelper.CurrentSelectedBackup?.BackupSource??"Unknown"}"  }
                    };

                    GAHelper.CoreFuncReportAsyn(EnumCategoryType.Restore, funcName, EnumActionType.Execute, dic);
                }


                // `isTargetIos` is read only by the buy callback below, to choose between the
                // BP108005 and BP108006 events.
                bool isTargetIos = false;
                var isSourceIOS = SocialAppsHelper.CurrentSelectedBackup.IsIOSBackup;
                // The target platform comes from the device's interface type, and the source
                // platform from the backup. Together they select one of the restore model and
                // helper pairs.
                if (deviceContext is IDeviceContext) //iOS
                {
                    isTargetIos = true;
                    if (isSourceIOS) //1. 备份文件是iOS备份, iOS --> iOS
                    {
                        _viewModel = new RestoreIosToIosViewModel<TransferViewData>();
                        _viewHelper = new RestoreIOSToIOSViewHelper();
                    }
                    else //2. 备份文件是Android备份, Android --> iOS
                    {
                        _viewModel = new RestoreAndToIosViewModel<TransferViewData>();
                        _viewHelper = new RestoreAndToIOSViewHelper();
                    }
                }
                else //Android
                {
                    if (isSourceIOS)//3. 备份文件是iOS备份版和Android备份版, iOS备份 --> Android
                    {
                        _viewModel = new RestoreIosToAndViewModel<TransferViewData>();
                        _viewHelper = new RestoreIOSToAndViewHelper();
                    }
                    else if (SocialAppsHelper.IsGBWhatsApp && !(this is SelectRestoreDeviceGBToWAView))//如果是GB的备份
                    {
                        _viewModel = new RestoreAndGBToAndGBViewModel<TransferViewData>();
                        _viewHelper = new RestoreAndToAndViewHelper();
                    }
                    else
                    {
                        //4. 备份文件是iOS备份版和Android备份版, Android备份 --> Android
                        _viewModel = new RestoreAndToAndViewModel<TransferViewData>();
                        _viewHelper = new RestoreAndToAndViewHelper();
                    }
                }

                // This must run after the branches above, because `TransferType` comes from the
                // newly chosen view model.
                string funcType = SocialAppsHelper.GetAppName()+ "_" + _viewModel.ViewData.TransferType;

                GAHelper.ReportFuncTypeGA(GAHelper.BP106002, funcType);
                // `CheckRegister` takes two callbacks. The first reports BP106003 and a VipStart
                // event. The second saves "Pre_Restore" as the buy source and reports BuyClick
                // plus the target-specific event. The restore starts only when the check returns
                // true.
                if (AppViewHelper.CheckRegister(() =>
                {
                    GAHelper.ReportGA(GAHelper.BP106003, SocialAppsHelper.GetAppName());

                    EnumCoreFuncNameType funcName = SocialAppsHelper.GetAppCoreFuncName();

                    if (funcName != 0)
                    {
                        Dictionary<string, string> dic = new()
                        {
                            { "Label1", "Premium" },
                            { "Label2", "Pre_Restore" }
                        };
                        GAHelper.CoreFuncReportAsyn(EnumCategoryType.Buy, funcName, EnumActionType.VipStart, dic);
                    }

                }, () =>
                {
                    EnumCoreFuncNameType funcName = SocialAppsHelper.GetAppCoreFuncName();

                    if (funcName != 0)
                    {
                        Dictionary<string, string> dic = new()
                        {
                            { "Label1", "Premium" },
                            { "Label2", "Pre_Restore" }
                        };
                        LicenseAttributionCache.SaveLastBuySource($"Pre_Restore");
                        GAHelper.CoreFuncReportAsyn(EnumCategoryType.Buy, funcName, EnumActionType.BuyClick, dic);
                    }

                    if (isTargetIos)
                    {
                        GAHelper.ReportGA(GAHelper.BP108005, "");
                    }
                    else
                    {
                        GAHelper.ReportGA(GAHelper.BP108006, "");
                    }
                }))
                {
                    LogHelper.WriteLog($"Start Restore Info:DeviceID1={deviceContext.DeviceID},DeviceName1={deviceContext.NameWithType},Type={_viewModel.ViewData.TransferType},Restore File Path={SocialAppsHelper.CurrentSelectedBackup.Path}");

                    // The model is initialized before `CheckDeviceRunViewModel`, whose callback
                    // checks the state of the device chosen above.
                    _viewModel.Init();
                    CheckDeviceRunViewModel(() =>
                    {
                        _viewModel.CheckDeviceState(null, deviceContext);
                    }, true);
                }
            }, 300);
        }

        protected override ViewsBase CreateRunView()
        {
            // An iOS-to-iOS restore gets its own `IOSBackupProcedureView`. Every other pair
            // reports its transfer type and uses the base run view.
            if (_viewHelper is RestoreIOSToIOSViewHelper)
            {
                GAHelper.ReportGA(GAHelper.BP106008, CONST.IsLINETransferApp ? "" : SocialAppsHelper.GetAppName());
                return new IOSBackupProcedureView(_viewModel, _viewHelper);
            }
            GAHelper.ReportTransferGA(_viewModel.ViewData.TransferType);

            return base.CreateRunView();
        }
    }
}
