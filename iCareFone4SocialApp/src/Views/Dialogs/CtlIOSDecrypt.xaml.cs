/*
 * Password dialog used in two modes. In device mode it removes the backup password from a
 * connected iOS device. In backup mode it decrypts an iTunes backup folder into a destination
 * folder. The entered password goes to the mode's view model. Results come back through
 * OnViewShowResult, which turns them into ViewData.ResultValue for the bound view and closes the
 * window on success. While work is running, closing the window asks the user to confirm first.
 */
using iCareFone4SocialApp.Helpers;
using ICareFone.ViewModel;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels;
using ICareFone.ViewModel.ViewModels.Apps;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using TS.Common.Helper;
using TS.ControlLib.Dialogs;
using TS.ControlLib.Enums;
using TS.Foundation.Data;
using TS.Foundation.Data.Device;


namespace iCareFone4SocialApp.Views.Dialogs
{
    /// <summary>
    /// CtlIOSDecrypt.xaml 的交互逻辑
    /// </summary>
    public partial class CtlIOSDecrypt : IOSViewBase
    {
        /// <summary>
        /// Taken from the hosting window in OnViewLoad; it is null until then, and later code
        /// assumes the host is a WinDialog.
        /// </summary>
        private WinDialog _window;
        /// <summary>
        /// Device mode uses the shared IOSViewModelBase singleton and backup mode uses a new
        /// iTunesBackupViewModel; the casts below depend on isDecryIOSDevice matching this choice.
        /// </summary>
        private ProcessViewModelBase<ViewDataBase> _viewModel;
        /// <summary>
        /// True for the device constructors and false for the backup constructor; it selects the
        /// mode in every branch.
        /// </summary>
        private bool isDecryIOSDevice = true;
        private string originBackupPath = "";
        private string destPath = "";

        public CtlIOSDecrypt(string deviceid) : base(deviceid)
        {
            InitializeComponent();
            _viewModel = IoC.GetOrNewSigton<IOSViewModelBase<ViewDataBase>>();
        }
        /// <summary>
        /// Device mode that reports when the user asks to remove the password.
        /// </summary>
        public CtlIOSDecrypt(string deviceid, Action onRemovePassword) : this(deviceid)
        {
            // Runs the device constructor first, then keeps a callback that is invoked just before
            // the password removal starts.
            _onRemovePassword = onRemovePassword;
        }

        private Action _onRemovePassword;

        public CtlIOSDecrypt(string backup, string iTunesDecryptFolder)
        {
            InitializeComponent();
            // Backup mode: the source backup and the decrypt target are kept for
            // DecryptiTunesBackup.
            isDecryIOSDevice = false;

            originBackupPath = backup;
            destPath = iTunesDecryptFolder;
            _viewModel = new iTunesBackupViewModel<ViewDataBase>();
        }

        protected override void OnViewLoad()
        {
            base.OnViewLoad();

            // Continue stays disabled until TxtPassword_TextChanged sees non-blank text.
            this.btnContinue.IsEnabled = false;
            this.DataContext = _viewModel.ViewData;

            // Clears any running flag and result left in the shared view data from an earlier use.
            this.ResetViewData();

            // Runs the translate animation from -200 to 344 every 2 seconds, repeating forever.
            AnimationHelper.StartDoubleAnimation(this.translate, TranslateTransform.XProperty, -200, 344, new TimeSpan(0, 0, 2), RepeatBehavior.Forever);

            _window = Window.GetWindow(this) as WinDialog;
            // When the user closes the window, WinDialog asks Win_Close; returning false keeps it
            // open.
            _window.FuncManualCloseResult += Win_Close;

            AppViewHelper.SetFocus(txtPassword, 500);
        }

        /// <summary>
        /// Closing is allowed at once when nothing is running. Otherwise it asks; choosing the left
        /// (yes) button stops the backup decryption in backup mode, waits 20 ms and allows the
        /// close. Any error during that is ignored. Choosing no keeps the window open.
        /// </summary>
        private bool Win_Close()
        {
            if (!_viewModel.ViewData.IsRunning)
            {
                return true;
            }

            var r = TSMessageBox.ShowTwoButtonMessageBox(AppViewHelper.GetAppResourceStr("running_now_sure_cancel"),
                AppViewHelper.GetAppResourceStr("yes_button"),
                AppViewHelper.GetAppResourceStr("no_button"),
                EnumMessageImage.Warning);

            if (EnumMessageButton.Left == r)
            {
                try
                {
                    LogHelper.WriteLog($"CtlIOSDecrypt close window");
                    if (!isDecryIOSDevice)
                    {
                        (_viewModel as iTunesBackupViewModel<ViewDataBase>).Stop();
                    }

                    System.Threading.Thread.Sleep(20);
                }
                catch
                {

                }
                return true;
            }
            LogHelper.WriteLog($"CtlIOSDecrypt cacel close window");
            return false;
        }

        /// <summary>
        /// Sets the view data back to idle with result 0; used on load and before each result is
        /// applied.
        /// </summary>
        private void ResetViewData()
        {
            _viewModel.ViewData.IsRunning = false;
            _viewModel.ViewData.ResultValue = 0;
        }

        /// <summary>
        /// Set to true only when the backup decryption returns 0; it stays null otherwise.
        /// </summary>
        public bool? DialogResult { get; private set; }

        protected override void OnViewUpdateUI()
        {
            base.OnViewUpdateUI();

            if (isDecryIOSDevice)
            {
                string deviceName = AppViewHelper.GetColorText(DeviceHelper.GetDeviceName(CurrentDeviceID), "#06CFC8");
                this.dePwdTip.BBCode = string.Format(AppViewHelper.GetAppResourceStr("decrypt_entert_password_tip"), deviceName);
            }
            else
            {
                this.dePwdTip.BBCode = string.Format(AppViewHelper.GetAppResourceStr("enter_backup_password_decrypt"));
            }            
        }

        /// <summary>
        /// The click is reported to analytics, then passed through TSButtonClicked and
        /// CheckDeviceRunViewModel before any work starts. Both modes use the trimmed password
        /// text.
        /// </summary>
        private void TSButton_Remove_Click(object sender, RoutedEventArgs e)
        {
            Helpers.GAHelper.ReportGA(Helpers.GAHelper.BP104010, "");
            AppViewHelper.TSButtonClicked(btnContinue, () =>
            {
                CheckDeviceRunViewModel(() =>
                {
                    if (isDecryIOSDevice)
                    {
                        _viewModel.ViewData.ResultValue = 0;

                        // Hides the close button while the password is being removed;
                        // OnViewShowResult shows it again.
                        this._window.ShowCloseWindow = false;
                        _onRemovePassword?.Invoke();
                        (_viewModel as IOSViewModelBase<ViewDataBase>).RemoveIOSPassword(this._currentDeviceid, txtPassword.Text.Trim());
                    }
                    else
                    {
                        // Sets the result value to 100000 before starting the decryption.
                        _viewModel.ViewData.ResultValue = 100000;
                        (_viewModel as iTunesBackupViewModel<ViewDataBase>).DecryptiTunesBackup(originBackupPath, destPath, txtPassword.Text.Trim());
                    }

                });
            });
        }

        private void TSButtonLink_Click(object sender, RoutedEventArgs e)
        {
            Helpers.CBSHelper.JumpUserDefineLink("iTunesBackupUnlock");
        }

        /// <summary>
        /// During password removal, a message carrying a Version whose major number is 13 or more
        /// sets the result value to 100003, the same value as a refused password. For example, 14.2
        /// has major 14 and sets it, while 12.5 does nothing.
        /// </summary>
        protected override void OnViewCommunicate(EventArgs obj)
        {
            base.OnViewCommunicate(obj);
            switch (_currentOperate)
            {
                case EnumOperateType_Transfer.REMOVE_BACKUP_PASSWORD:
                    {
                        if (obj is VMArg<Version, int> arg && arg.ParaObj.Major >= 13)
                        {
                            _viewModel.ViewData.ResultValue = 100003;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The close button is restored and the view data reset before the base handler and the
        /// mapping below, so each case sets its own result on a clean state.
        /// </summary>
        protected override void OnViewShowResult(int iresult, RunInfo arg2)
        {
            this._window.ShowCloseWindow = true;

            ResetViewData();
            base.OnViewShowResult(iresult, arg2);

            switch (_currentOperate)
            {
                case EnumOperateType_Transfer.REMOVE_BACKUP_PASSWORD:
                    // Refused gives 100003 and OK closes the dialog. A TL error gives 100025 and
                    // any other code gives 100026. Each case reports the outcome to analytics.
                    switch ((BackupPasswordRemoveResultEnum)iresult)
                    {
                        case BackupPasswordRemoveResultEnum.ret_Password_refuse:
                            _viewModel.ViewData.ResultValue = 100003;
                            GAHelper.ReportGA(GAHelper.BP104011, "Refuse");
                            return;
                        case BackupPasswordRemoveResultEnum.ret_OK:
                            GAHelper.ReportGA(GAHelper.BP104011, "Success");
                            CloseParentWindow();
                            return;
                        case BackupPasswordRemoveResultEnum.ret_TL_Error:
                            _viewModel.ViewData.ResultValue = 100025;
                            GAHelper.ReportGA(GAHelper.BP104011, iresult.ToString());
                            return;
                        default:
                            _viewModel.ViewData.ResultValue = 100026;
                            GAHelper.ReportGA(GAHelper.BP104011, iresult.ToString());
                            return;
                    }
                case EnumOperateType_Transfer.DECRYPT_ITUANS_BACKUP:
                    // The decrypt result code is shown as is; only 0 sets DialogResult and closes
                    // the window.
                    _viewModel.ViewData.ResultValue = iresult;
                    if (iresult == 0)
                    {
                        DialogResult = true;
                        CloseParentWindow();
                    }
                    break;
            }

        }

        private void TxtPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Whitespace-only text counts as empty, so "   " keeps Continue disabled.
            this.btnContinue.IsEnabled = !string.IsNullOrWhiteSpace(this.txtPassword.Text);
        }
    }
}
