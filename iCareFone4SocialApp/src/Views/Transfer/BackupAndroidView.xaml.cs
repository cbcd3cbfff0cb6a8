/*
 * Lets the user pick an Android backup file to feed a backup or transfer, either from the existing
 * backup list or by creating a new backup and taking the newest one. The constructor binds the
 * view to the list data of an AndroidFilesViewModel. LoadAllBackups asks that view model to fetch
 * the files, and the outcome comes back through OnViewShowResult, which fills the combo box or
 * applies the freshness rule in CheckLatestBackup. SelectCryptFile checks the chosen file's
 * extension and hands it to whoever subscribed to ActionSelectedCryptFile. The rest fills and
 * scrolls a horizontal strip of guide images.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ICareFone.ViewModel.ViewDataItemModels;
using ICareFone.ViewModel;
using ICareFone.ViewModel.IViewDataModels;
using ICareFone.ViewModel.ViewModels.Apps;
using TS.ControlLib.Dialogs;
using ICareFone.ViewModel.Data;
using iCareFone4SocialApp.Helpers;
using System.Windows.Media.Imaging;
using iCareFone4SocialApp.ViewDataModels;
using ICareFone.ViewModel.Helpers;
using System.Windows.Input;
using System.Windows.Media;
using TS.ControlLib.Enums;
using ICareFone.ViewModel.Enums;
using TS.Foundation.Data;
using TS.ControlLib.Helpers;

namespace iCareFone4SocialApp.Views.Transfer
{
    /// <summary>
    /// BackupAndroidView.xaml 的交互逻辑
    /// </summary>
    public partial class BackupAndroidView : ViewsBase
    {
        /// <summary>
        /// Result code written into _viewData.ResultValue to mark that no backup can be used. It
        /// replaces the view model's own result code.
        /// </summary>
        private const int ResultNotAvailableBackupFile = 100010;

        /// <summary>
        /// Callback that receives the file once SelectCryptFile accepts it. If nothing is
        /// subscribed, a valid selection does nothing.
        /// </summary>
        public Action<FileModel> ActionSelectedCryptFile;
        private IListViewData<FileModel> _viewData;
        private BrushConverter brushConverter = new BrushConverter();

        private string _transferType = string.Empty;
        private string _androidSerialNum = string.Empty;

        AndroidFilesViewModel<FileModel> _filesViewModel = new AndroidFilesViewModel<FileModel>();

        public BackupAndroidView(string deviceid, string transferType)
        {
            // InitializeComponent must run first, because later members use controls it creates.
            InitializeComponent();
            SetCurrentDeviceid(deviceid);
            // The view model's list data becomes the DataContext, so XAML bindings and
            // OnViewShowResult read the same Items and ResultValue.
            _viewData = _filesViewModel.ViewData as IListViewData<FileModel>;
            this.DataContext = _viewData;

            _androidSerialNum = DeviceHelper.GetAndroidSerialNum(deviceid);
            _transferType = transferType;
        }

        protected override void OnViewLoad()
        {
            base.OnViewLoad();

            GAHelper.ReportTransferGA(_transferType, GAHelper.BP104037);

            // Makes the new-backup mode the default choice each time the view loads.
            rbBackupNew.IsChecked = true;
            ReSetItems();
        }

        protected override void OnViewUpdateUI()
        {
            if(SocialAppsHelper.IsWhatsApp || SocialAppsHelper.IsWhatsAppBusiness)
            {
                // Picks the warning text by direction. The iOS-to-Android merge names the target
                // device, and the listed Android-source types name the source device. Any other
                // type keeps the current text.
                switch (_transferType)
                {
                    case UIHelper.WAMergeTransfer_iOStoA:
                        tblDescription.BBCode = "only_support_64_bit_encrypted_backup_in_target_device".GetAppResourceStr();
                        break;
                    case UIHelper.WAMergeTransfer_AtoiOS:
                    case UIHelper.WABackupAndroid:
                    case UIHelper.WATransfer_AtoiOS:
                        tblDescription.BBCode = "only_support_64_bit_encrypted_backup_in_source_device".GetAppResourceStr();
                        break;
                    default:
                        break;
                }
            }
        }
        private void TSButton_Click(object sender, RoutedEventArgs e)
        {
            // The report is sent before the connection check, so it is counted even when the check
            // fails.
            GAHelper.ReportTransferGA(_transferType, GAHelper.BP104039);
            ReportBackupInfo("Histroy");
            if (!AndroidDeviceViewHelper.CheckConnectMode(_currentDeviceid))
            {
                return;
            }
            // Nothing happens if no backup is selected, for example while the list is empty and
            // the combo box is disabled.
            if (comboBackups.SelectedItem is FileModel crypt)
            {
                SelectCryptFile(crypt);
            }
        }

        private void SelectCryptFile(FileModel cryptFile)
        {
            // The GB variant, and the two transfer types grouped with it here, skip the extension
            // check below.
            var isTransferFromGBWtoGBW = _transferType == UIHelper.WATransfer_AtoA || _transferType == UIHelper.WATransfer_GBToGBAtoA;
            // For every other case, only a file whose extension is ".crypt15" (any letter case) is
            // accepted. A path ending in ".crypt14" yields ".crypt14", which is rejected with a
            // message box whose link opens the help page for enabling the key.
            if(!SocialAppsHelper.IsGBWhatsApp && !isTransferFromGBWtoGBW && !string.Equals(System.IO.Path.GetExtension(cryptFile.FilePath),".crypt15",StringComparison.OrdinalIgnoreCase))
            {
                var linkName = "How_to_enable_it_".GetAppResourceStr();
                TSMessageBox.ShowOneButtonMessageBox("unsupported_backup_type_use_64_digit_key".GetAppResourceStr(), "ok_button".GetAppResourceStr(), string.Empty, string.Empty, linkName, linkName, string.Empty, () => { CBSHelper.JumpUserDefineLink("Whatsapp64key"); }, EnumMessageImage.Warning);
                return;
            }
            ActionSelectedCryptFile?.Invoke(cryptFile);
        }

        private void TSButtonNew_Click(object sender, RoutedEventArgs e)
        {
            GAHelper.ReportTransferGA(_transferType, GAHelper.BP104038);
            ReportBackupInfo("New");
            LoadAllBackups(EnumOperateType_Transfer.CreateNewCloudPassword, true);
        }

        private void ReportBackupInfo(string backupDataType)
        {
            var appCoreFuncName = SocialAppsHelper.GetAppCoreFuncName();

            // Without a known core function name there is nothing to report, so the event is
            // skipped.
            if (appCoreFuncName == EnumCoreFuncNameType.Unknown)
            {
                return;
            }

            var paraDict = new Dictionary<string, string>()
            {
                {"Label1", backupDataType},
                {"Label2", SocialAppsHelper.CurrentFunType == FunctionTypes.Backup ? "Backup" : "Transfer"},
            };

            GAHelper.CoreFuncReportAsyn(EnumCategoryType.fun008, appCoreFuncName, EnumActionType.fun008_act_100100010, paraDict);
        }

        private void LoadAllBackups(EnumOperateType_Transfer type, bool isCheckDeviceState)
        {
            // CheckDeviceRunViewModel runs the fetch, with isCheckDeviceState passed on. Selecting
            // the list mode passes false and Refresh passes true. The ".crypt" filter and the
            // operation type go to the view model, and the result comes back later in
            // OnViewShowResult.
            CheckDeviceRunViewModel(() =>
            {
                _filesViewModel.GetAllCryptFiles(_androidSerialNum, ".crypt", type);
            }, isCheckDeviceState);
        }
        private void RbSelect_Checked(object sender, RoutedEventArgs e)
        {
            // Switching to the list mode reloads the backups and then swaps which radio button has
            // the highlight brush.
            LoadAllBackups(EnumOperateType_Transfer.LoadAllBackupsList, false);
            var Click = (Brush)brushConverter.ConvertFromString("#FFFFFF");
            var noClick = (Brush)brushConverter.ConvertFromString("#FF6B7C93");
            this.rbBackupNew.Foreground = noClick;
            this.rbSelect.Foreground = Click;
        }

        private void TSButtonRefresh_Click(object sender, RoutedEventArgs e)
        {
            LoadAllBackups(EnumOperateType_Transfer.LoadAllBackupsList, true);
        }

        protected override void OnViewCommunicate(EventArgs obj)
        {
            base.OnViewCommunicate(obj);

            // The view model sends a timestamp and expects a FileModel back in ReturnObj. The name
            // is built from a localized format string, so a time of 14:05 on 3 March of some year
            // becomes that date as "yyyy-MM-dd 14:05 " inside the localized text.
            if(obj is VMArg<DateTime, FileModel> vmObj)
            {
                var viewData = new FileModel();
                viewData.FileTime = vmObj.ParaObj;
                viewData.FileName = string.Format("backup_with_time".GetAppResourceStr(), viewData.FileTime.ToString("yyyy-MM-dd HH:mm "));
                vmObj.ReturnObj = viewData;
            }
        }

        protected override void OnViewShowResult(int iresult, RunInfo arg2)
        {
            base.OnViewShowResult(iresult, arg2);

            // The combo box and Continue button are cleared and disabled first, so any non-success
            // branch leaves them unusable.
            comboBackups.SetText("");
            comboBackups.ItemsSource = null;
            comboBackups.IsEnabled = false;
            btnContinue.IsEnabled = false;

            // Stores the raw result, which CheckLatestBackup may later overwrite with
            // ResultNotAvailableBackupFile.
            _viewData.ResultValue = iresult;
            switch (_currentOperate)
            {
                case EnumOperateType_Transfer.CreateNewCloudPassword:
                    {
                        // After a new backup, a file that is fresh enough is chosen at once, with
                        // no further click.
                        CheckLatestBackup(true);

                        break;
                    }
                case EnumOperateType_Transfer.LoadAllBackupsList:
                    {
                        if (iresult == CoreDefine.Result_OK)
                        {
                            // Sorting by FileTime in descending order puts the newest backup at
                            // index 0, which is then preselected.
                            var viewSource = new System.Windows.Data.ListCollectionView((System.Collections.IList)_viewData.Items);
                            viewSource.SortDescriptions.Add(new System.ComponentModel.SortDescription("FileTime", System.ComponentModel.ListSortDirection.Descending));
                            comboBackups.ItemsSource = viewSource;
                            comboBackups.SelectedIndex = 0;
                            comboBackups.IsEnabled = true;
                            btnContinue.IsEnabled = true;
                        }
                        else
                        {
                            // This result code shows the "read_failed" text, and every other
                            // failure shows "no_backup_history".
                            if (iresult == (int)TS.Foundation.WAModel.ConstDefine.Result_WA_Backup_No_Need_Decrypt)
                            {
                                var txt1 = "read_failed".GetAppResourceStr();

                                comboBackups.SetText(txt1);
                            }
                            else
                            {
                                var txt2 = "no_backup_history".GetAppResourceStr();
                                comboBackups.SetText(txt2);
                            }
                        }

                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Applies the one-hour freshness rule to the newest item. When isClicked is true, a fresh
        /// file is passed to SelectCryptFile. When it is false, only ResultValue may change. A
        /// success result with no items leaves ResultValue as it is. A failure keeps its code only
        /// if it is Result_WA_No_Support_This_Type, and any other failure becomes
        /// ResultNotAvailableBackupFile.
        /// </summary>
        private void CheckLatestBackup(bool isClicked)
        {
            if(_viewData.ResultValue == CoreDefine.Result_OK)
            {
                if (_viewData.Items.Count > 0)
                {
                    // Takes the item with the latest FileTime, not the first stored item.
                    var topCryptFile = _viewData.Items.OrderByDescending(x => x.FileTime).ElementAt(0);
                    //backup immediately use the latest decripted backup
                    var timeSpan = topCryptFile.FileTime.AddHours(1) > DateTime.Now;
                    if (timeSpan)
                    {
                        if (isClicked)
                        {
                            SelectCryptFile(topCryptFile);
                        }
                    }
                    else
                    {
                        _viewData.ResultValue = ResultNotAvailableBackupFile;
                    }
                }
            }
            else if(_viewData.ResultValue != (int)TS.Foundation.WAModel.ConstDefine.Result_WA_No_Support_This_Type)
            {
                _viewData.ResultValue = ResultNotAvailableBackupFile;
            }
        }

        private void RbBackupNew_Checked(object sender, RoutedEventArgs e)
        {
            var Click = (Brush)brushConverter.ConvertFromString("#FFFFFF");
            var noClick = (Brush)brushConverter.ConvertFromString("#FF6B7C93");
            // Recolors the buttons and re-runs the freshness check without auto-selecting, so
            // returning to this mode updates ResultValue from the last fetch.
            if (this.rbBackupNew.IsChecked == true)
            {
                this.rbBackupNew.Foreground = Click;
                this.rbSelect.Foreground = noClick;

                CheckLatestBackup(false);
            }
        }

        /// <summary>
        /// Chooses an image folder name and an upper bound by app flag and transfer type.
        /// Encrypted-backup flows use "WhatsEncrypt" with 9, the GB variant uses 5, and every other
        /// case uses 10.
        /// </summary>
        private void ReSetItems()
        {
            string fn = "WhatsA";
            int it = 10;
            if (SocialAppsHelper.IsWhatsApp || SocialAppsHelper.IsWhatsAppBusiness)
            {
                switch (_transferType)
                {
                    case UIHelper.WABackupAndroid:
                    case UIHelper.WATransfer_AtoiOS:
                    case UIHelper.WAMergeTransfer_AtoiOS:
                    case UIHelper.WAMergeTransfer_iOStoA:
                        fn = "WhatsEncrypt";
                        it = 9;
                        break;
                    default:
                        if(SocialAppsHelper.IsWhatsAppBusiness)
                        {
                            fn = "WhatsB";
                            it = 10;
                        }
                        break;
                }
            }
            else if(SocialAppsHelper.IsGBWhatsApp)
            {
                fn = "GBWhatsApp";
                it = 5; // 图片数量
            }

            List<ImageItemModel> itemList = new List<ImageItemModel>();
            int imageNumber = it;
            // The loop starts at 1 and stops before imageNumber, so it loads files 1.png through
            // (it-1).png. With it = 9, that is eight images.
            for (int i = 1; i < imageNumber; i++)
            {
                ImageItemModel iconInfo = new ImageItemModel();
                // Pack URI into the shared view assembly. The file is not read until WPF needs the
                // image.
                iconInfo.ImageData = new BitmapImage(new Uri($"pack://application:,,,/iCareFone.View.Common;component/Assets/images/BackupAndDevice/{fn}/{i}.png", UriKind.RelativeOrAbsolute));
                itemList.Add(iconInfo);
            }
            // This guard leaves the strip empty if the control does not exist.
            if (this.apGeneral != null)
            {
                this.apGeneral.ItemsSource = itemList;
            }
        }
        private void Btn_right_Click(object sender, RoutedEventArgs e)
        {
            double scrollAmount = 100;
            double offset = this.svGeneral.HorizontalOffset;
            // Moves right by 100 and clamps the result to the range 0 to ScrollableWidth. From 950
            // with a width of 1000, the new offset is 1000.
            double newVerticalOffset = Math.Max(0, Math.Min(offset + scrollAmount, this.svGeneral.ScrollableWidth));
            this.svGeneral.ScrollToHorizontalOffset(newVerticalOffset);
        }

        private void btn_left_Click(object sender, RoutedEventArgs e)
        {
            double scrollAmount = 100;
            double offset = this.svGeneral.HorizontalOffset;
            // Moves left by 100 and clamps it. From 40, the new offset is 0.
            double newVerticalOffset = Math.Max(0, Math.Min(offset - scrollAmount, this.svGeneral.ScrollableWidth));
            this.svGeneral.ScrollToHorizontalOffset(newVerticalOffset);
        }

        private void svGeneral_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = (ScrollViewer)sender;
            // The left arrow is hidden at offset 0. The right arrow is hidden when offset plus
            // viewport is within 0.1 of the extent, which absorbs rounding in fractional layout
            // widths.
            bool isAtHorizontalStart = Math.Abs(scrollViewer.HorizontalOffset) == 0;
            bool isAtHorizontalEnd = Math.Abs(scrollViewer.HorizontalOffset + scrollViewer.ViewportWidth -scrollViewer.ExtentWidth) < 0.1;

            this.btn_left.Visibility = isAtHorizontalStart ? Visibility.Collapsed : Visibility.Visible;
            this.btn_right.Visibility = isAtHorizontalEnd ? Visibility.Collapsed : Visibility.Visible;
        }

        private void svGeneral_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer scrollViewer = sender as ScrollViewer;

            if (scrollViewer == null)
                return;

            double scrollAmount;
            scrollAmount = e.Delta;
            // Turns vertical wheel motion into horizontal scrolling at a third of the delta. A
            // delta of +120 moves the strip 40 to the left, and the result is clamped like the
            // arrow buttons.
            double newHorizontalOffset = scrollViewer.HorizontalOffset - (scrollAmount / 3);
            newHorizontalOffset = Math.Max(0, Math.Min(newHorizontalOffset, scrollViewer.ScrollableWidth));

            scrollViewer.ScrollToHorizontalOffset(newHorizontalOffset);

            // Marking the preview event handled stops the wheel event from being processed any
            // further.
            e.Handled = true;
        }
    }
}
