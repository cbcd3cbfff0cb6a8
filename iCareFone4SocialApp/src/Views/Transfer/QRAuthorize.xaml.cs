/*
 * Drives the LINE sign-in step of a transfer, showing a QR code or, on the PIN path, an
 * authorization code. OnViewLoad starts the QR flow on this view's own LINELoginViewModel. Each
 * finished step arrives in OnViewProcessEnded, which records it and then, on the UI thread, runs
 * OnViewResultDispose, OnViewResultCommon and OnViewUpdateUI in that order. The login view data is
 * both the data context and the source of the QR URL, auth code and account details. The refresh
 * button restarts one of the two flows, and a successful verify copies the account into the
 * transfer view data.
 */
using ICareFone;
using ICareFone.ViewModel;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.ViewDataModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using TS.Foundation.Data;
using TSCommon;
using TS.ControlLib.Helpers;

namespace iCareFone4SocialApp.Views.Transfer
{
    /// <summary>
    /// QRAuthorize.xaml 的交互逻辑
    /// </summary>
    public partial class QRAuthorize : ViewsBase
    {
        /// <summary>
        /// Last step reported to OnViewProcessEnded; until then it holds the enum's default value,
        /// and both OnViewUpdateUI and the refresh handler branch on it.
        /// </summary>
        EnumOperateType_Transfer currentOperateType;
        LINELoginViewData _viewData;
        AppBaseViewModel<TransferViewData> _transferVM;
        /// <summary>
        /// Fallback URL drawn in the 100023 QR case when the view data has no URL of its own; the
        /// image is then blurred.
        /// </summary>
        string _QRcode_url = "https://line.me/R/au/q/QR_TOKEN_PLACEHOLDER?secret=SECRET_PLACEHOLDER&e2eeVersion=1";
        /// <summary>
        /// One shared blur instance, set on the QR image whenever it is shown but not usable, and
        /// cleared on a successful QR result.
        /// </summary>
        BlurEffect blurEffect_img = new BlurEffect { Radius = 2, KernelType = KernelType.Box };
        private LINELoginViewModel<LINELoginViewData> _lineLogonVM = new LINELoginViewModel<LINELoginViewData>();

        public QRAuthorize(AppBaseViewModel<TransferViewData> viewModel)
        {
            InitializeComponent();
            // _viewData and the DataContext are the same object, so XAML bindings and code-behind
            // read the same login state.
            _viewData = _lineLogonVM.ViewData;
            this.DataContext = _lineLogonVM.ViewData;
            // The transfer view model is used only for its TransferType in analytics and to
            // receive the LINE account after verification.
            _transferVM = viewModel;
        }

        public void QRCreate(string url)
        {
            var imgSource = QRCodeGenerationHelper.CreateQR(url, false, 50);
            img_QRCode.Source = imgSource;
        }

        protected override void OnViewLoad()
        {
            base.OnViewLoad();
            GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP104059, "");
            // The loading animation stays up until OnViewResultCommon hides it after the first
            // reported step.
            bd_QRCodeLoadedAnimation.Visibility = System.Windows.Visibility.Visible;
            _lineLogonVM.ShowQRCodeAndLogin();
        }

        public override void OnClickMainWindowGoBackButton(System.Windows.Input.ExecutedRoutedEventArgs obj)
        {
            base.OnClickMainWindowGoBackButton(obj);
            // Stop comes before Release so the running login is halted before the view model is
            // released.
            _lineLogonVM.Stop();
            _lineLogonVM.Release();
        }

        protected override void OnViewUpdateUI()
        {
            base.OnViewUpdateUI();
            bool isShowQR = true;
            // Only the four login steps set a label; any other value leaves isShowQR true, so the
            // QR instructions are shown.
            switch (currentOperateType)
            {
                case EnumOperateType_Transfer.QRCodeAndLoginFeedBack:
                    QRCodeAndAuthFeedBack.Content = AppViewHelper.GetAppResourceStr("QR_code_request_failed_please_tap_to_refresh_or_gi");
                    break;
                case EnumOperateType_Transfer.QRCodeAndLoginInvalid:
                    QRCodeAndAuthInvalid.Content = AppViewHelper.GetAppResourceStr("The_QR_code_has_expired_please_refresh_the_QR_code");
                    break;
                case EnumOperateType_Transfer.PINCodeAndLoginFeedBack:
                    QRCodeAndAuthFeedBack.Content = AppViewHelper.GetAppResourceStr("Authorization_code_request_failed_please_tap_to_re");
                    isShowQR = false;
                    break;
                case EnumOperateType_Transfer.PINCodeAndLoginVerifyInvalid:
                    QRCodeAndAuthInvalid.Content = AppViewHelper.GetAppResourceStr("The_authorization_code_has_expired_please_scan_the");
                    isShowQR = false;
                    break;
                default:
                    break;
            }
            // PIN steps get the authorization-code instructions, every other step the QR
            // instructions.
            tbDesc.BBCode = isShowQR ? AppViewHelper.GetAppResourceStr("Please_use_the_LINE_account_that_needs_to_be_backe") : AppViewHelper.GetAppResourceStr("Please_enter_the_authorization_code_below_in_LINE_");
        }


        /// <summary>
        /// Sets the visibility of the QR grid, failure grid and auth code, and logs analytics, from
        /// the step and its result code. It runs before OnViewResultCommon, which reads the QR grid
        /// visibility left here.
        /// </summary>
        public void OnViewResultDispose(EnumOperateType_Transfer arg1, int result)
        {
            switch (arg1)
            {
                case EnumOperateType_Transfer.QRCodeAndLoginFeedBack:
                    if (result == 0)
                    {
                        GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP104060, "OK");
                        grid_ShowQRcode.Visibility = Visibility.Visible;
                        QRCreate(_viewData.QRCode_Url);
                        img_QRCode.Effect = null;
                        grid_QROrAuthorizationRequestFailed.Visibility = Visibility.Hidden;
                    }
                    else if (result == 100023)
                    {
                        GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP104060, "network");
                        grid_ShowQRcode.Visibility = Visibility.Visible;
                        this.QRCreate(string.IsNullOrEmpty(_viewData.QRCode_Url) ? _QRcode_url : _viewData.QRCode_Url);
                        img_QRCode.Effect = blurEffect_img;
                        grid_QROrAuthorizationRequestFailed.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP104060, "request");
                        grid_ShowQRcode.Visibility = Visibility.Hidden;
                        grid_QROrAuthorizationRequestFailed.Visibility = Visibility.Visible;
                    }
                    break;
                case EnumOperateType_Transfer.QRCodeAndLoginInvalid:
                    // A result of 0 leaves the layout untouched; any other code keeps the QR
                    // visible but blurred, and only 100033 is logged.
                    if (result != 0)
                    {
                        if (result == 100033)
                        {
                            GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP104061, "");
                        }
                        grid_ShowQRcode.Visibility = Visibility.Visible;
                        img_QRCode.Effect = blurEffect_img;
                        grid_QROrAuthorizationRequestFailed.Visibility = Visibility.Hidden;
                    }
                    break;
                case EnumOperateType_Transfer.PINCodeAndLoginFeedBack:
                    if (result == 0)
                    {
                        // Success hides the QR and shows the code from _viewData.QRAuthCode in its
                        // place.
                        GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP104063, "OK");
                        AuthorzeCode.Visibility = Visibility.Visible;
                        AuthorzeCode.BBCode = _viewData.QRAuthCode;
                        grid_ShowQRcode.Visibility = Visibility.Hidden;
                        grid_QROrAuthorizationRequestFailed.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP104063, result == 100023 ? "network" : "request");
                        grid_ShowQRcode.Visibility = Visibility.Hidden;
                        grid_QROrAuthorizationRequestFailed.Visibility = Visibility.Visible;
                    }
                    break;
                case EnumOperateType_Transfer.PINCodeAndLoginVerifyInvalid:
                    if (result == 0)
                    {
                        GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP104066, "OK");
                        // Success hands the logged-in account's mid and name to the transfer view
                        // data; the layout is left as it is.
                        this._transferVM.ViewData.LINEAccountMid = this._lineLogonVM.ViewData.LINEAccountMid;
                        this._transferVM.ViewData.LINEAccountName = this._lineLogonVM.ViewData.LINEAccountName;
                    }
                    else
                    {
                        if (result == 100033)
                        {
                            GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP104064, "");
                        }
                        else if (AuthorzeCode.Visibility == Visibility.Visible)
                        {
                            GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP104066, result == 100023 ? "network" : "request");
                        }
                        grid_ShowQRcode.Visibility = Visibility.Hidden;
                        // The failure grid is Visible only for 100023; otherwise it is Collapsed
                        // and takes no layout space.
                        grid_QROrAuthorizationRequestFailed.Visibility = result == 100023 ? Visibility.Visible : Visibility.Collapsed;
                        AuthorzeCode.Visibility = Visibility.Hidden;
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Runs after OnViewResultDispose. Example: a successful PIN feedback hides the QR grid, so
        /// DashedRg becomes visible, the loading animation hides, and with result 0 the refresh
        /// panel spflushed collapses; any nonzero result shows it.
        /// </summary>
        public void OnViewResultCommon(EnumOperateType_Transfer arg1, int result)
        {
            DashedRg.Visibility = grid_ShowQRcode.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            bd_QRCodeLoadedAnimation.Visibility = Visibility.Hidden;
            spflushed.Visibility = result == 0 ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Only the four login steps are handled; any other step is still recorded in
        /// currentOperateType and _viewData.ResultValue but changes no layout.
        /// </summary>
        protected override void OnViewProcessEnded(EnumOperateType_Transfer arg1, RunInfo arg2)
        {
            base.OnViewProcessEnded(arg1, arg2);
            currentOperateType = arg1;
            var result = arg2.Code;
            _viewData.ResultValue = result;
            // Control updates are marshalled to the UI thread before any element is touched.
            DispatcherHelper.OnUIThread(() =>
            {
                switch (arg1)
                {
                    case EnumOperateType_Transfer.PINCodeAndLoginVerifyInvalid:
                    case EnumOperateType_Transfer.QRCodeAndLoginFeedBack:
                    case EnumOperateType_Transfer.QRCodeAndLoginInvalid:
                    case EnumOperateType_Transfer.PINCodeAndLoginFeedBack:
                        // Order matters: OnViewResultCommon reads the QR grid visibility this call
                        // sets, and OnViewUpdateUI relies on currentOperateType set above.
                        OnViewResultDispose(arg1, result);
                        OnViewResultCommon(arg1, result);
                        OnViewUpdateUI();
                        break;
                    default: break;
                }
            });
        }

        private void FeedBack_HelpClick(object sender, RoutedEventArgs e)
        {
            CBSHelper.JumpLink(ProductLinkType.TransferLINE5);
        }

        private void Tbnflushed_Click(object sender, RoutedEventArgs e)
        {
            // Shows the loading animation, hides the refresh panel, then restarts a flow. Example:
            // with ResultType 100023 and a PIN step current, the PIN flow is retried; in every
            // other case, including a PIN step with another ResultType, the QR flow restarts.
            AppViewHelper.TSButtonClicked(tbnflushed, () =>
            {
                bd_QRCodeLoadedAnimation.Visibility = Visibility.Visible;
                spflushed.Visibility = Visibility.Hidden;
                // Retry analytics are skipped when the last ResultType was 100023.
                if (currentOperateType == EnumOperateType_Transfer.QRCodeAndLoginInvalid && _lineLogonVM.ViewData.ResultType != 100023)
                {
                    GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP104062, "");
                }
                if (currentOperateType == EnumOperateType_Transfer.PINCodeAndLoginVerifyInvalid && _lineLogonVM.ViewData.ResultType != 100023)
                {
                    GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP104065, "");
                }
                if (_lineLogonVM.ViewData.ResultType == 100023)
                {
                    if (currentOperateType == EnumOperateType_Transfer.PINCodeAndLoginFeedBack ||
                        currentOperateType == EnumOperateType_Transfer.PINCodeAndLoginVerifyInvalid)
                    {
                        _lineLogonVM.ShowPinCodeAndLogin();
                        return;
                    }
                }
                _lineLogonVM.ShowQRCodeAndLogin();
            }, 300);
        }
    }
}
