/*
 * View that prompts the user to create an encrypted backup on the Android device, then finds that
 * backup. Next checks the connection mode, disables itself and asks the files view model for
 * .crypt files on the device's serial. The outcome arrives in OnViewProcessEnded, which on the UI
 * thread re-enables Next and takes the newest file. It accepts that file only if it is at most 180
 * seconds old and has the .crypt15 extension, then flags the transfer data and passes the file to
 * ActionGetCryptFileFinish. Otherwise it shows a message. OnViewCommunicate answers the view
 * model's requests to turn a backup time into a named FileModel.
 */
namespace iCareFone4SocialApp.Views.EncryptBackup
{
    using System;
    using System.Linq;
    using System.Windows;
    using ICareFone.ViewModel;
    using ICareFone.ViewModel.Data;
    using ICareFone.ViewModel.ViewModels.Apps;
    using ICareFone.ViewModel.ViewDataModels;
    using ICareFone.ViewModel.ViewDataItemModels;
    using iCareFone4SocialApp.Helpers;
    using iCareFone4SocialApp.ViewDataModels;
    using TS.ControlLib.Dialogs;
    using TS.Foundation.Data;
    using TS.ControlLib.Helpers;
    using TS.ControlLib.Enums;
    using System.IO;
    using TSCommon;

    /// <summary>
    /// Interaction logic for EndToEndOnEncryptBackupView.xaml
    /// </summary>
    public partial class EndToEndOnEncryptBackupView : ViewsBase
    {
        /// <summary>
        /// Defaults to "en-US" and is refreshed from the language service on each UI update.
        /// </summary>
        public static readonly DependencyProperty LanguageFlagProperty =
            DependencyProperty.Register(nameof(LanguageFlag), typeof(string), typeof(EndToEndOnEncryptBackupView), new PropertyMetadata("en-US"));

        private AppBaseViewModel<TransferViewData> _transferVM;
        private AndroidFilesViewModel<FileModel> _filesViewModel = new AndroidFilesViewModel<FileModel>(); 
        /// <summary>
        /// Must be assigned by the host before a qualifying backup is found, since it is invoked
        /// directly on success.
        /// </summary>
        public Action<FileModel> ActionGetCryptFileFinish;
        public EndToEndOnEncryptBackupView(AppBaseViewModel<TransferViewData> viewModel)
        {
            InitializeComponent();
            _transferVM = viewModel;
            SetCurrentDeviceid(_transferVM.ViewData.DeviceID1);
            _transferVM.ViewData.AppName = ICareFone.ViewModel.Helpers.SocialAppsHelper.GetAppName();
            this.DataContext = _transferVM.ViewData;
        }

        protected override void OnViewUpdateUI()
        {
            this.LanguageFlag = AppViewHelper.LanguageService.GetCurrentLanguageFlag;
        }

        public string LanguageFlag
        {
            get => (string)GetValue(LanguageFlagProperty);
            set => SetValue(LanguageFlagProperty, value);
        }

        private void LoadAllBackups()
        {
            var serial = ICareFone.ViewModel.Helpers.DeviceHelper.GetAndroidSerialNum(_transferVM.ViewData.DeviceID1);
            // The GetCryptFiles operation type is what OnViewProcessEnded matches to recognise
            // this search finishing.
            _filesViewModel.GetAllCryptFiles(serial, ".crypt", EnumOperateType_Transfer.GetCryptFiles);
        }

        private void BtnNext_Click(object sender, RoutedEventArgs e)
        {
            GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP104095); 
            if (AndroidDeviceViewHelper.CheckConnectMode(CurrentDeviceID, false))
            {
                // Next stays disabled until OnViewProcessEnded re-enables it, and only when the
                // connection check passes.
                btnNext.IsEnabled = false;
                LoadAllBackups();
            }

        }

        protected override void OnViewCommunicate(EventArgs obj)
        {
            // The view model supplies a DateTime and receives a FileModel whose name is the
            // localized "backup_with_time" text filled with that time.
            if (obj is VMArg<DateTime, FileModel> arg)
            {
                var result = new FileModel();
                result.FileTime = arg.ParaObj;
                result.FileName = string.Format(AppViewHelper.GetAppResourceStr("backup_with_time"), result.FileTime.ToString("yyyy-MM-dd HH:mm "));
                arg.ReturnObj = result;
            }
        }

        protected override void OnViewProcessEnded(EnumOperateType_Transfer arg1, RunInfo arg2)
        {
            DispatcherHelper.OnUIThread(() =>
            {
                // Next is re-enabled for every finished operation, whatever its result.
                btnNext.IsEnabled = true;
                if (arg1 == EnumOperateType_Transfer.GetCryptFiles)
                {
                    switch (arg2.Code)
                    {
                        // A GA event is reported only when the message box returns OK.
                        case (int)EnumAdbResult.Unknow_ERROR:
                            if (TSMessageBox.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("no_newly_created_backups_have_been_detected_make_sure_"),
                               AppViewHelper.GetAppResourceStr("ok_button")) == EnumMessageButton.OK)
                            {
                                GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP104096);
                            }
                            break;
                        case (int)EnumAdbResult.Success:
                            // A successful search with no files shows nothing and only re-enables
                            // Next.
                            if (_filesViewModel.ViewData.Items.Count > 0)
                            {
                                // Only the newest file by FileTime is considered.
                                FileModel item = _filesViewModel.ViewData.Items.OrderByDescending(x => x.FileTime).ElementAt(0);
                                // Both conditions must hold; an older file or a different
                                // extension falls through to the no-new-backup message.
                                if (CheckComplyWith(item.FileTimeStamp) && (Path.GetExtension(item.FilePath)).Equals(".crypt15"))
                                {
                                    _transferVM.ViewData.IsBackupCrypt15 = true;
                                    this.ActionGetCryptFileFinish.Invoke(item);
                                }
                                else if (TSMessageBox.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("no_newly_created_backups_have_been_detected_make_sure_"),
                                AppViewHelper.GetAppResourceStr("ok_button")) == EnumMessageButton.OK)
                                {
                                    GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP104096);
                                }
                            }
                            break;
                        // This result code gets a generic try-again message.
                        case (int)EnumAdbResult.Need_Root:
                            TSMessageBox.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("an_error_occurred_to_check_please_try_again"),
                                   AppViewHelper.GetAppResourceStr("ok_button"));
                            break;
                    }
                }
            });
            // Empties the result list so the next search starts from nothing.
            _filesViewModel.ViewData.Items.Clear();
        }

        /// <summary>
        /// Treats the file timestamp as Unix seconds and accepts it only if it is 1 to 180 seconds
        /// in the past. For example, with now = 1000, a stamp of 900 gives 100 (accepted), 1000
        /// gives 0 (rejected) and 700 gives 300 (rejected).
        /// </summary>
        private bool CheckComplyWith(long fileTimeStamp)
        {
            DateTime currentTime = DateTime.UtcNow;
            long currentUnixTimestamp = (long)currentTime.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            return (0 < (currentUnixTimestamp - fileTimeStamp) && (currentUnixTimestamp - fileTimeStamp <= 180));
        }

        private void TSButton_Click(object sender, RoutedEventArgs e)
        {
            // Opens the product link registered for the backup_viewer link type.
            CBSHelper.JumpLink(ProductLinkType.backup_viewer);
        }
    }
}
