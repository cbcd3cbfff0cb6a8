/*
 * Code-behind for a WPF view that signs in to iCloud and then handles two-step verification. The
 * login button passes the account and password to vm.Login. OnViewShowResult receives each outcome
 * and hands it to a per-operation handler, which shows error tips and reports an analytics event.
 * When the login step answers NeedDoubleVerify, the view switches to the code panel and asks for a
 * code on a trusted device; the user can instead request the code by voice or SMS. _isLoginPending
 * and _loginAttemptId together make sure that each attempt forwards at most one failure to the
 * transfer view model through CompleteLogin.
 */
using ICareFone.ViewModel;
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.ViewDataModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Markup;
using TS.ControlLib.Helpers;
using TSCommon;
using TSCommon.iCloud;



namespace iCareFone4SocialApp.Views.Transfer
{
    public partial class ICloudLogin : ViewsBase, IComponentConnector
    {
        /// <summary>
        /// Chooses what the double-verify button calls: true sends the code to DoubleVerifyCode
        /// (device code), false sends it to ValidatePhoneNumber. The three send methods set it.
        /// </summary>
        bool _isVerifyByDevice = true;
        /// <summary>
        /// True while an attempt is waiting to finish. CompleteLogin acts only while it is set and
        /// then clears it, so a failure is forwarded at most once per attempt.
        /// </summary>
        private bool _isLoginPending;
        /// <summary>
        /// CompleteLogin increments this. The async voice and SMS sends capture it before awaiting
        /// and compare it afterwards. Example: a send captures 3, the back button completes the
        /// attempt and the value becomes 4, then the send fails; 3 != 4, so the stale result does
        /// not complete anything.
        /// </summary>
        private int _loginAttemptId;

        /// <summary>
        /// Static, so every instance shares it. The constructor loads it from the registry, and
        /// OnViewProcessEnded replaces it after a successful login.
        /// </summary>
        public static string LastLogonAccount { get; private set; } = string.Empty;
        public const string REGISTERKEY_ACCOUNT = "LastLogonAppleidAccount";
        const string iCloudForgotPassword = "https://iforgot.apple.com/password/verify/appleid";

        /// <summary>
        /// The view's DataContext is this model's ViewData. OnViewShowResult compares incoming
        /// results against that same object.
        /// </summary>
        ICloudFilesViewModel<ICareFone.ViewModel.ViewDataItemModels.FileModel> vm = new ICloudFilesViewModel<ICareFone.ViewModel.ViewDataItemModels.FileModel>();
        AppBaseViewModel<TransferViewData> _transferVM;
        /// <summary>
        /// These keep the last resource keys and the phone number so that OnViewUpdateUI can
        /// resolve the localized text again when the view refreshes.
        /// </summary>
        string StrError_key = string.Empty;
        string Str_key = string.Empty;
        string Number = string.Empty;



        public ICloudLogin()
        {
            InitializeComponent();
            DataContext = vm.ViewData;
            LastLogonAccount = AppViewHelper.GetRegistryData(REGISTERKEY_ACCOUNT);
            // Places the "no code" popup with placePopup instead of a built-in placement mode.
            pop.CustomPopupPlacementCallback = placePopup;
        }

        public ICloudLogin(AppBaseViewModel<TransferViewData> viewModel): this()
        {
            _transferVM = viewModel;
            // Only this overload subscribes to RunCompleted and sets _transferVM. With the
            // parameterless constructor, failures are never forwarded, and the handlers that read
            // _transferVM.ViewData expect this overload.
            vm.RunCompleted += OnLoginRunCompleted;
        }

        private void OnLoginRunCompleted(EnumOperateType_Transfer operation, TS.Foundation.Data.RunInfo ri)
        {
            // Runs on the UI thread, so the pending flag and attempt id are changed on the same
            // thread as the click handlers.
            TS.ControlLib.Helpers.DispatcherHelper.OnUIThread(() =>
            {
                // For login and device double-verify, NeedDoubleVerify is not an end: the flow
                // goes on to code entry, so the attempt stays pending. Resend and phone-verify
                // results always fall through. Every other operation is ignored.
                switch (operation)
                {
                    case EnumOperateType_Transfer.through:
                    case EnumOperateType_Transfer.icloudToPCDoubleVerify:
                        {
                            if (ri.Code == (int)ICloudLoginSyncCode.NeedDoubleVerify)
                                return;
                        }
                        break;
                    case EnumOperateType_Transfer.icloudToPCDoubleVerifyResendCode:
                    case EnumOperateType_Transfer.icloudToPCDoubleVerifyPhoneVerify:
                        break;
                    default:
                        return;
                }
                // Only failures end the attempt here; a Success code leaves it pending.
                if (ri.Code != (int)ICloudLoginSyncCode.Success)
                {
                    CompleteLogin(ri);
                }
            });
        }

        internal void CompleteLogin(TS.Foundation.Data.RunInfo ri)
        {
            // Returns if no attempt is pending, which makes repeated calls for the same attempt
            // harmless.
            if (!_isLoginPending)
            {
                return;
            }

            _isLoginPending = false;
            // Bumping the id invalidates any voice or SMS send still in flight for the attempt
            // that just ended.
            _loginAttemptId++;
            // A Success code only clears the pending state. Any other code is reported to the
            // transfer view model as the result of the "Backup_Start" step.
            if (ri.Code != (int)ICloudLoginSyncCode.Success)
            {
                _transferVM?.OnStepCompleted("Backup_Start", ri);
            }
        }

        public override void OnClickMainWindowGoBackButton(System.Windows.Input.ExecutedRoutedEventArgs obj)
        {
            // Going back ends the pending attempt as a Cancel failure. If no attempt is pending,
            // nothing is forwarded.
            CompleteLogin(new TS.Foundation.Data.RunInfo((int)EnumBugCode.Cancel));
        }

        protected override void OnMainWindowCloseConfirmed()
        {
            // Confirming the window close takes the same cancel path as the back button.
            OnClickMainWindowGoBackButton(null);
        }

        protected override void OnViewLoad()
        {
            base.OnViewLoad();
            if (!string.IsNullOrWhiteSpace(LastLogonAccount))
            {
                txtE_MailCode.Text = LastLogonAccount;
            }
            // Puts the caret at the end of a prefilled account. With an empty account it goes to
            // position 0.
            txtE_MailCode.SelectionStart = LastLogonAccount.Length;

            GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP105033);
        }

        protected override void OnViewUpdateUI()
        {
            if (!string.IsNullOrEmpty(StrError_key))
            {
                // Uses the stored key to show the error tip text again.
                tbDoubleVerifyErrorTip.Text = AppViewHelper.GetAppResourceStr(StrError_key);
            }
            if (!string.IsNullOrEmpty(Str_key))
            {
                // Puts the stored Number into the resource text, as the send methods do when they
                // first set the tip.
                btnTip.Text = string.Format(AppViewHelper.GetAppResourceStr(Str_key), Number);
            }
        }

        private void TxtE_MailCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            LoginEnabled();
        }

        private void Txt_Passwrod_PasswordChanged(object sender, RoutedEventArgs e)
        {
            LoginEnabled();
        }

        /// <summary>
        /// 判断登录按钮是否可以有效点击
        /// </summary>
        public void LoginEnabled()
        {
            // A reference comparison with the shared red brush that ICloudLoginFailedHandle sets
            // on AccountOrPwdError. The first edit afterwards returns both boxes to gray (158,
            // 163, 186).
            if (txtE_MailCode.GetValue(AttachedHelper.IconBrushProperty) == Brushes.Red)
            {
                SolidColorBrush brush = new SolidColorBrush(Color.FromRgb(158, 163, 186));
                txtE_MailCode.SetValue(AttachedHelper.IconBrushProperty, brush);
                txt_Passwrod.SetValue(AttachedHelper.IconBrushProperty, brush);
            }
            // Enabled only when both the account and the password contain non-whitespace
            // characters.
            btnVertify.IsEnabled = (string.IsNullOrWhiteSpace(txtE_MailCode.Text) || string.IsNullOrWhiteSpace(txt_Passwrod.Password)) ? false : true;
        }

        private void BtnVertify_Click(object sender, RoutedEventArgs e)
        {
            AppViewHelper.TSButtonClicked(btnVertify, () =>
            {
                // A new attempt starts only when the view model is idle. A click during a running
                // operation still calls Login but does not mark an attempt pending.
                if (!vm.ViewData.IsRunning)
                {
                    _isLoginPending = true;
                }
                // Both values are trimmed, and the account is lowercased before sending.
                string Account = txtE_MailCode.Text.Trim();
                string Pwd = txt_Passwrod.Password.Trim();

                vm.Login(Account.ToLower(), Pwd);
            });

        }
        /// <summary>
        /// Saves the account after a successful login, device double-verify or phone verify. A
        /// resend result never saves it.
        /// </summary>
        protected override void OnViewProcessEnded(EnumOperateType_Transfer arg1, TS.Foundation.Data.RunInfo arg2)
        {
            switch (arg1)
            {
                case EnumOperateType_Transfer.through:
                case EnumOperateType_Transfer.icloudToPCDoubleVerify:
                case EnumOperateType_Transfer.icloudToPCDoubleVerifyPhoneVerify:
                    if (arg2.Code == (int)ICloudLoginSyncCode.Success)
                    {
                        DispatcherHelper.OnUIThread(() =>
                        {
                            // Runs on the UI thread because it reads the text box.
                            LastLogonAccount = txtE_MailCode.Text.Trim();
                            AppViewHelper.SetRegistryData(REGISTERKEY_ACCOUNT, LastLogonAccount);
                        });
                    }
                    break;
            }
        }
        private void SwitchLogionOrDoubleVerify(bool isShowLogin)
        {
            DispatcherHelper.OnUIThread(() =>
            {
                spLogin.Visibility = isShowLogin ? Visibility.Visible : Visibility.Collapsed;
                spDoubleVerify.Visibility = isShowLogin ? Visibility.Collapsed : Visibility.Visible;
                // Focus goes to the code box whichever panel is shown.
                tbVerfiyCode.Focus();
            });
        }
        protected override void OnViewShowResult(int iresult, TS.Foundation.Data.RunInfo arg2)
        {
            // Ignores results whose Obj is not this view's own view data.
            if (arg2.Obj != vm.ViewData)
            {
                return;
            }
            // The handler is chosen by CurrentOperate, not by an operation passed with the result.
            switch (CurrentOperate)
            {
                case EnumOperateType_Transfer.through: //登录ICloud
                    ICloudLoginFailedHandle(iresult);
                    break;
                case EnumOperateType_Transfer.icloudToPCDoubleVerify:   //双重验证
                    ICoulDoubleVerifyFailedHandle(iresult);
                    break;
                case EnumOperateType_Transfer.icloudToPCDoubleVerifyResendCode: //重发验证码
                    ICloudDoubleVerifyResendCode(iresult);
                    break;
                case EnumOperateType_Transfer.icloudToPCDoubleVerifyPhoneVerify:
                    ICloudDoubleVerifyPhoneVerifyFailedHandle(iresult);
                    break;
                default:
                    break;
            }
        }

        private void SetExceptionTips(string tips)
        {
            // An empty key shows nothing. Because handlers call HideAllErrorTip first, a success
            // leaves every tip hidden.
            if (string.IsNullOrEmpty(tips)) return;
            tbDoubleVerifyErrorTip.Visibility = Visibility.Visible;
            tbDoubleVerifyErrorTip.Text = AppViewHelper.GetAppResourceStr(tips);
            StrError_key = tips;
        }

        /// <summary>
        /// 重发验证码
        /// </summary>
        /// <param name="iresult"></param>
        private void ICloudDoubleVerifyResendCode(int iresult)
        {
            string Error_key = "";
            int toolong = (int)ICloudLoginSyncCode.TooMuchRequest;

            string result = "Success";
            // 0 is reported as "Success" and any other code as its number. Known codes are then
            // replaced by named labels.
            if (iresult != 0)
            {
                result = iresult.ToString();
            }

            HideAllErrorTip();

            // TooMuchRequest gets its own label and message; every other nonzero code uses the
            // generic resend failure.
            if (iresult == toolong)
            {
                result = "TooMuchRequest";
                Error_key = "too_many_validations_try_again_later";
            }
            else if (iresult != 0)
            {
                Error_key = "icloud_resendcode_fail";
            }

            GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP105057, result);
            SetExceptionTips(Error_key);
        }

        /// <summary>
        /// 验证是否勾选受信任的手机设备验证失败回调
        /// </summary>
        /// <param name="iresult"></param>
        private void ICloudDoubleVerifyPhoneVerifyFailedHandle(int iresult)
        {
            string Error_key = "";
            string result = "Success";
            if (iresult != 0)
            {
                result = iresult.ToString();
            }
            HideAllErrorTip();
            // Network codes show the network tip and set no resource key, so SetExceptionTips
            // shows nothing more. TooMuchRequest is reported as "CaptchaError" with the -5
            // message.
            switch (iresult)
            {
                case (int)ICloudLoginSyncCode.PubKey1StateError:
                    result = "Fail";
                    Error_key = "icloud_double_verify_bysmsOrvoice_fail_-1";
                    break;
                case (int)ICloudLoginSyncCode.RequestTimeout:
                case (int)ICloudLoginSyncCode.DisConnect:
                case (int)ICloudLoginSyncCode.ConnectFailed:
                    result = "NetError";
                    tbNetworkDoubleError.Visibility = Visibility.Visible;
                    break;
                case (int)ICloudLoginSyncCode.TooMuchRequest:
                    result = "CaptchaError";
                    Error_key = "icloud_doubleverify_fail_-5";
                    break;
                case (int)ICloudLoginSyncCode.Success:
                    break;
                default:
                    tbunknownDoubleError.Visibility = Visibility.Visible;
                    break;
            }

            GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP105060, result);
            SetExceptionTips(Error_key);
        }

        //选择通过短信或者语音发送验证码到安全设备中
        private void ICloudDoubleVerifyByOthersVerifyFailedHandle(int iresult)
        {
            string Error_key = "";
            string result = "Success";
            if (iresult != 0)
            {
                result = iresult.ToString();
            }

            if (iresult != 0)
            {
                Error_key = "icloud_resendcode_fail";
            }
            GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP105058, result);
            SetExceptionTips(Error_key);
        }

        /// <summary>
        /// 双重验证ICloud
        /// </summary>
        /// <param name="iresult"></param>
        private void ICoulDoubleVerifyFailedHandle(int iresult)
        {
            string Error_key = "";
            string result = "Success";
            if(iresult!= (int)ICloudLoginSyncCode.Success)
                result = iresult.ToString();
            HideAllErrorTip();
            // NeedDoubleVerify only switches to the code panel. Unlike ICloudLoginFailedHandle, it
            // does not request a new code.
            switch (iresult)
            {
                case (int)ICloudLoginSyncCode.NeedDoubleVerify:
                    SwitchLogionOrDoubleVerify(false);
                    break;
                case (int)ICloudLoginSyncCode.PubKey1StateError:
                    result = "Fail";
                    tblogginDoubleError.Visibility = Visibility.Visible;
                    break;
                case (int)ICloudLoginSyncCode.RequestTimeout:
                case (int)ICloudLoginSyncCode.DisConnect:
                case (int)ICloudLoginSyncCode.ConnectFailed:
                    tbNetworkDoubleError.Visibility = Visibility.Visible;
                    break;
                // Each verification code maps to its own label and message: GetPhoneFiller to -5,
                // GetPhoneFillerFailed to -6, NoData to -7.
                case (int)ICloudLoginSyncCode.GetPhoneFiller:
                    result = "CaptchaError";
                    Error_key = "icloud_doubleverify_fail_-5";
                    break;
                case (int)ICloudLoginSyncCode.GetPhoneFillerFailed:
                    result = "CaptchaExpired";
                    Error_key = "icloud_doubleverify_fail_-6";
                    break;
                case (int)ICloudLoginSyncCode.NoData:
                    result = "InputWrong";
                    Error_key = "icloud_doubleverify_fail_-7";
                    break;
                case (int)ICloudLoginSyncCode.Success:
                    break;
                default:
                    tbunknownDoubleError.Visibility = Visibility.Visible;
                    break;
            }
            GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP105059, result);
            SetExceptionTips(Error_key);
        }

        private void ICloudLoginFailedHandle(int iresult)
        {
            string result = "Success";
            if (iresult != 0)
            {
                result = iresult.ToString();
            }
            HideAllErrorTip();
            switch (iresult)
            {
                // Moves to code entry and immediately asks for a code on the trusted device.
                // RunCompleted does not complete on this code, so the attempt stays pending.
                case (int)ICloudLoginSyncCode.NeedDoubleVerify:
                    GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP105036);
                    SwitchLogionOrDoubleVerify(false);
                    SendSecurityCodeToDevice();
                    break;
                case (int)ICloudLoginSyncCode.PubKey1StateError:
                    tblogginError.Visibility = Visibility.Visible;
                    break;
                case (int)ICloudLoginSyncCode.RequestTimeout:
                case (int)ICloudLoginSyncCode.DisConnect:
                case (int)ICloudLoginSyncCode.ConnectFailed:
                    result = "NetError";
                    tbNetworkError.Visibility = Visibility.Visible;
                    break;
                // Marks both boxes red; LoginEnabled clears the red on the next edit.
                case (int)ICloudLoginSyncCode.AccountOrPwdError:
                    result = "PasswordError";
                    logErrorTip.Visibility = Visibility.Visible;

                    Brush color = Brushes.Red;
                    txtE_MailCode.SetValue(AttachedHelper.IconBrushProperty, color);
                    txt_Passwrod.SetValue(AttachedHelper.IconBrushProperty, color);
                    break;
                case (int)ICloudLoginSyncCode.Success:
                    break;
                default:
                    tblogginError.Visibility = Visibility.Visible;
                    break;
            }
            GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP105034, result);
        }

        private void Tb_forgetpassword_Click(object sender, RoutedEventArgs e)
        {
            GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP105035);
            // Opens the link registered under the key "iCloudForgetPwd".
            CBSHelper.JumpUserDefineLink("iCloudForgetPwd");
        }

        private void BtnDoubleVertify_Click(object sender, RoutedEventArgs e)
        {
            AppViewHelper.TSButtonClicked(btnDoubleVertify, () =>
            {
                // Same rule as the login button: an attempt is marked pending only when the view
                // model is idle.
                if (!vm.ViewData.IsRunning)
                {
                    _isLoginPending = true;
                }
                string verfiyCode = tbVerfiyCode.Text.Trim();
                // The mode was set by whichever send method ran last.
                if (_isVerifyByDevice)
                {
                    vm.DoubleVerifyCode(verfiyCode);
                }
                else
                {
                    vm.ValidatePhoneNumber(verfiyCode);
                }
            });

        }
        private void HideAllErrorTip()
        {
            tbNetworkError.Visibility = Visibility.Hidden;
            tblogginError.Visibility = Visibility.Hidden;
            logErrorTip.Visibility = Visibility.Hidden;
            tbDoubleVerifyErrorTip.Visibility = Visibility.Hidden;
            tbNetworkDoubleError.Visibility = Visibility.Hidden;
            tblogginDoubleError.Visibility = Visibility.Hidden;
            tbunknownDoubleError.Visibility = Visibility.Hidden;
        }

        private void TbVerfiyCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Enabled only when the code has non-whitespace characters.
            btnDoubleVertify.IsEnabled = !string.IsNullOrEmpty(tbVerfiyCode.Text.Trim());
        }

        private void TbNoCode_Click(object sender, RoutedEventArgs e)
        {
            // Opens the popup that offers voice, SMS or device resend.
            pop.IsOpen = true;
        }


        /// <summary>
        /// 发送验证码到语音
        /// </summary>
        private async void SendVerifyCodeToVoice()
        {
            // Starts a new pending attempt and captures its id before the await.
            _isLoginPending = true;
            int loginAttemptId = _loginAttemptId;
            GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP105037, "Voice");
            tbVerfiyCode.Text = "";
            HideAllErrorTip();
            tbDoubleVerifyErrorTip.Text = "";

            string _number = "";
            pop.IsOpen = false;
            tbReSendByVoice.IsEnabled = false;
            string _str_key = "icloud_send_code_voice_tip";
            // SendVerifyCode runs off the UI thread. The phone number comes back through the ref
            // local _number.
            var ri = await System.Threading.Tasks.Task.Run(() =>
            {
                return vm.SendVerifyCode((int)EnumDoubleVerify.TrustedByVoiceNumber,ref _number);
            });
            // Completes only if the same attempt is still current and the send failed.
            if (loginAttemptId == _loginAttemptId && ri.Code != (int)EnumBugCode.Ok)
            {
                CompleteLogin(ri);
            }
            tbReSendByVoice.IsEnabled = true;
            // The tip is formatted with whatever number came back, even when the send failed.
            btnTip.BBCode = string.Format(AppViewHelper.GetAppResourceStr(_str_key), _number);
            Str_key = _str_key;
            Number = _number;
            ICloudDoubleVerifyByOthersVerifyFailedHandle(ri.Code);
            // After this, the entered code is checked with ValidatePhoneNumber.
            _isVerifyByDevice = false;
        }
        /// <summary>
        /// 发送验证码到短信
        /// </summary>
        private async void SendVerifyCodeToSMS()
        {
            // Same sequence as the voice send, using the SMS channel and its own tip key.
            _isLoginPending = true;
            int loginAttemptId = _loginAttemptId;
            GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP105037, "Message");
            HideAllErrorTip();
            tbVerfiyCode.Text = "";
            tbDoubleVerifyErrorTip.Text = "";
            string _number = "";
            pop.IsOpen = false;
            tbReSendBySms.IsEnabled = false;
            var ri = await System.Threading.Tasks.Task.Run(() =>
            {
                return vm.SendVerifyCode((int)EnumDoubleVerify.TrustedBySmsNumber,ref _number);
            });
            // As in the voice send, a stale or successful result is not forwarded.
            if (loginAttemptId == _loginAttemptId && ri.Code != (int)EnumBugCode.Ok)
            {
                CompleteLogin(ri);
            }
            tbReSendBySms.IsEnabled = true;
            string _str_key = "icloud_send_code_sms_tip";
            btnTip.BBCode = string.Format(AppViewHelper.GetAppResourceStr(_str_key), _number);
            Str_key = _str_key;
            Number = _number;
            _isVerifyByDevice = false;

            ICloudDoubleVerifyByOthersVerifyFailedHandle(ri.Code);
        }

        private void TbReSendByVoice_Click(object sender, RoutedEventArgs e)
        {
            // Runs the send through TSButtonClicked for this button.
            AppViewHelper.TSButtonClicked(tbReSendByVoice, SendVerifyCodeToVoice);
        }

        private void TbReSendBySms_Click(object sender, RoutedEventArgs e)
        {
            AppViewHelper.TSButtonClicked(tbReSendBySms, SendVerifyCodeToSMS);
        }
        private void TbHelpFromApple_Click(object sender, RoutedEventArgs e)
        {
            GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP105040);
            CBSHelper.JumpUserDefineLink("iCloudGeHhelpOnline");
        }

        /// <summary>
        /// The first placement centers the popup under tbNoCode. Example: a popup 200 wide under a
        /// link 80 wide gives x = -100 + 40 = -60, with y equal to the link's height. WPF falls
        /// back to the second placement, at (10, 20), if the first does not fit.
        /// </summary>
        public CustomPopupPlacement[] placePopup(Size popupSize, Size targetSize, Point offset)
        {
            CustomPopupPlacement p1 = new CustomPopupPlacement(
                              new Point(-pop.Width / 2 + tbNoCode.ActualWidth / 2, tbNoCode.ActualHeight),
                              PopupPrimaryAxis.Vertical);

            CustomPopupPlacement p2 = new CustomPopupPlacement(
                              new Point(10, 20),
                              PopupPrimaryAxis.Horizontal);

            return new CustomPopupPlacement[] { p1, p2 };
        }
        private void FeedBack_HelpClick(object sender, RoutedEventArgs e)
        {
            CBSHelper.JumpLink(ProductLinkType.Feedback);
        }


        private void TblogginError_Click(object sender, RoutedEventArgs e)
        {
            CBSHelper.JumpLink(ProductLinkType.Feedback);
        }
        private void TblogginDoubleError_Click(object sender, RoutedEventArgs e)
        {
            // Returns to the login panel with the password and code cleared. Clearing the password
            // raises PasswordChanged, which disables the login button.
            txt_Passwrod.Password = "";

            HideAllErrorTip();
            tbVerfiyCode.Text = "";
            SwitchLogionOrDoubleVerify(true);
        }

        private void TbReSendByDevice_Click(object sender, RoutedEventArgs e)
        {
            // Uses whichever button raised the event.
            AppViewHelper.TSButtonClicked(sender as Button, () =>
            {
                GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP105037, "Device");
                SendSecurityCodeToDevice();
            });

        }

        public void SendSecurityCodeToDevice()
        {
            // An attempt is marked pending only when the view is loaded and the view model is
            // idle. When the login handler calls this, that attempt is already pending.
            if (IsLoaded && !vm.ViewData.IsRunning)
            {
                _isLoginPending = true;
            }

            HideAllErrorTip();
            tbVerfiyCode.Text = "";
            tbDoubleVerifyErrorTip.Text = "";
            pop.IsOpen = false;
            // Not awaited, so the tip below is set right away while the request runs.
            System.Threading.Tasks.Task.Run(() =>
            {
                vm.SendSecurityCode();
            });
            string _str_key = "icloud_send_code_tip";
            btnTip.BBCode = AppViewHelper.GetAppResourceStr(_str_key);
            Str_key = _str_key;
            // After this, the entered code is checked with DoubleVerifyCode.
            _isVerifyByDevice = true;
        }
    }
}
