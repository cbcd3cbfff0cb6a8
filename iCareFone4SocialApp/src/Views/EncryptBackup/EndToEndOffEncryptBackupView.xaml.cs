/*
 * Checks whether the newest WhatsApp backup file on the Android device is end-to-end encrypted.
 * Clicking btnclose disables the button and asks _filesViewModel to list the device's ".crypt"
 * files. OnViewProcessEnded then re-enables the button on the UI thread and sets IsBackupCrypt15
 * on the shared transfer data from the newest file's extension. If that file is ".crypt15", it
 * also warns the user to turn encryption off first. OnViewCommunicate builds a named FileModel for
 * any timestamp it is asked about.
 */
using ICareFone.ViewModel;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewDataItemModels;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.ViewDataModels;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using TS.ControlLib.Dialogs;
using TS.ControlLib.Enums;
using TS.ControlLib.Helpers;
using TS.Foundation.Data;
using TSCommon;

namespace iCareFone4SocialApp.Views.EncryptBackup
{
    /// <summary>
    /// EndToEndOffEncryptBackupView.xaml 的交互逻辑
    /// </summary>
    public partial class EndToEndOffEncryptBackupView : ViewsBase
    {
        #region ViewModel

        /// <summary>
        /// ViewModel
        /// </summary>
        private AppBaseViewModel<TransferViewData> _transferVM;

        /// <summary>
        /// GetAllCryptFiles fills the items of this list, and they are cleared after every process
        /// end.
        /// </summary>
        private AndroidFilesViewModel<FileModel> _filesViewModel = new AndroidFilesViewModel<FileModel>();
        public EndToEndOffEncryptBackupView(AppBaseViewModel<TransferViewData> viewModel)
        {
            InitializeComponent();
            this._transferVM = viewModel;
            this.SetCurrentDeviceid(_transferVM.ViewData.DeviceID1);
            _transferVM.ViewData.AppName = SocialAppsHelper.GetAppName();
            // Unlike the OCR key page, this page binds directly to the shared transfer data.
            this.DataContext = this._transferVM.ViewData;
        }
        #endregion ViewModel

        protected override void OnViewUpdateUI()
        {
            LanguageFlag = AppViewHelper.LanguageService.GetCurrentLanguageFlag;
        }

        #region DependencyProperty

        /// <summary>
        /// LanguageFlagProperty
        /// </summary>
        public static readonly DependencyProperty LanguageFlagProperty =
            DependencyProperty.Register("LanguageFlag", typeof(string),
            typeof(EndToEndOffEncryptBackupView), new PropertyMetadata("en-US"));

        #endregion DependencyProperty

        #region Properties
        /// <summary>
        /// LanguageFlag
        /// </summary>
        public string LanguageFlag
        {
            get { return (string)GetValue(LanguageFlagProperty); }
            set { SetValue(LanguageFlagProperty, value); }
        }
        #endregion Properties

		#region Functions
        /// <summary>
        /// Load All Backups
        /// </summary>
        void LoadAllBackups()
        {
            var sn = DeviceHelper.GetAndroidSerialNum(_transferVM.ViewData.DeviceID1);
            // The GetAllListInfo operation type is what OnViewProcessEnded checks to recognise the
            // end of this listing.
            _filesViewModel.GetAllCryptFiles(sn, ".crypt", EnumOperateType_Transfer.GetAllListInfo);
        }
        protected override void OnViewCommunicate(EventArgs obj)
        {
            // When a VMArg carrying a DateTime arrives, a new FileModel is returned through
            // ReturnObj. Its name is the localized "backup_with_time" text filled with the time as
            // "yyyy-MM-dd HH:mm ", including the trailing space.
            if (obj is VMArg<DateTime, FileModel> tm)
            {
                var file = new FileModel();
                file.FileTime = tm.ParaObj;
                file.FileName = string.Format(AppViewHelper.GetAppResourceStr("backup_with_time"), file.FileTime.ToString("yyyy-MM-dd HH:mm "));
                tm.ReturnObj = file;
            }
        }
        #endregion Functions

        #region Events
        private void Btnclose_Click(object sender, RoutedEventArgs e)
        {
            GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP104085);
            // The button is disabled only when the device is connected, and OnViewProcessEnded
            // enables it again.
            if (AndroidDeviceViewHelper.CheckConnectMode(CurrentDeviceID, false))
            {
                btnclose.IsEnabled = false;
                LoadAllBackups();
            }
        }
        private void btncloseEndToEnd_Click(object sender, RoutedEventArgs e) => AppViewHelper.TSButtonClicked(btncloseEndToEnd, () =>
        {
            GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP104087);
            CBSHelper.JumpUserDefineLink("WhatsAppTurnOffEncryptedBackups");
        }, 300);
        protected override void OnViewProcessEnded(EnumOperateType_Transfer arg1, RunInfo arg2)
        {
            // The button is re-enabled for every operation type, not just for the listing.
            DispatcherHelper.OnUIThread(() =>
            {
                btnclose.IsEnabled = true;
                if (arg1 == EnumOperateType_Transfer.GetAllListInfo)
                {
                    switch (arg2.Code)
                    {
                        // The -100 result marks the backup as not crypt15 without showing any
                        // message.
                        case -100:
                            _transferVM.ViewData.IsBackupCrypt15 = false;
                            break;
                        case E_ErrorCode.Succeed_Code0:
                            // An empty list leaves IsBackupCrypt15 at whatever value it already
                            // had.
                            if (_filesViewModel.ViewData.Items.Count > 0)
                            {
                                // The newest file by FileTime decides the result; older backups
                                // are not checked.
                                var file = _filesViewModel.ViewData.Items.OrderByDescending(x => x.FileTime).ElementAt(0);
                                // The extension comparison is ordinal and case-sensitive, so
                                // ".CRYPT15" would count as not crypt15.
                                _transferVM.ViewData.IsBackupCrypt15 = System.IO.Path.GetExtension(file.FilePath).Equals(".crypt15");
                                if (System.IO.Path.GetExtension(file.FilePath).Equals(".crypt15"))
                                {
                                    if (TSMessageBox.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("turn_off_end_to_end_encryption_first"), AppViewHelper.GetAppResourceStr("ok_button"), "", "", "", "", "", null, EnumMessageImage.warning) == EnumMessageButton.button1)
                                    {
                                        GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP104086);
                                    }
                                }
                            }
                            break;
                        // This error code asks the user to try again. Any other code only
                        // re-enables the button.
                        case E_ErrorCode.Failed_Code100012:
                            TSMessageBox.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("an_error_occurred_to_check_please_try_again"), AppViewHelper.GetAppResourceStr("ok_button"), "", "", "", "", "", null, EnumMessageImage.warning);
                            break;
                    }
                }
            });
            // The list is emptied so that the next check starts without the previous results.
            _filesViewModel.ViewData.Items.Clear();
        }
        #endregion Events
    }
}
