/*
 * Provides entry points for account log-on, device registration and the purchase page, built on
 * one shared LogonViewModel whose ViewData.UserInfo holds the log-on record. ShowRegister chooses
 * between the log-on and account-center dialogs from that record. IsExceedDeviceLimit registers
 * device ids through the same view model, and ShowDeviceLimitDialog then explains the result code
 * kept in its ViewData. The purchase flow opens a browser dialog whose page reports an order back
 * through BuyObjForScript; that triggers registration on a background task and then an automatic
 * validity check in RegisterHelper. When the dialog cannot be opened, the URL goes to the external
 * browser instead.
 */
using CommonRegister.Enums;
using CommonRegister.HelpersInternal;
using CommonRegister.Models.HttpJsons;
using CommonRegister.Views.ViewControls;
using CommonRegister.Web.JSObj;
using DllWrapper.Register;
using System;
using System.Management;
using System.Threading.Tasks;
using System.Windows;
using CommonRegister.ViewModels;
using CommonRegister.Web;

namespace CommonRegister.Helpers
{
    public class NewRegisterBuyHelper
    {
        /// <summary>
        /// Shared by every static member here; its ViewData carries UserInfo and
        /// RegisterDeviceResult between calls.
        /// </summary>
        internal static readonly ViewModels.NewRegister.LogonViewModel LogonViewModel = new ViewModels.NewRegister.LogonViewModel();
        internal static readonly ViewModels.NewRegister.AccountInfoViewModel AccountInfoViewModel = new ViewModels.NewRegister.AccountInfoViewModel();
        internal static Window CurrentRegisterWin { get; set; }

        /// <summary>
        /// The account server's address: the setting CommonRegister.AccountDomain of the host's
        /// runtime configuration (none set means no server is reached).
        /// </summary>
        public static string OutsideDomain
        {
            get { return AppContext.GetData("CommonRegister.AccountDomain") as string; }
        }

        /// <summary>
        /// The account server the log-on and account requests go to; the host sets it at start.
        /// </summary>
        public static string AccountDomain { get; set; }

        /// <summary>
        /// A null UserInfo gives false. Otherwise the result is true when the password passes
        /// LogonViewModel.IsOldVertifyCode or the record carries a non-blank token.
        /// </summary>
        public static bool IsRegisted
        {
            get
            {
                var info = UserInfo;
                if (null == info)
                {
                    return false;
                }
                if (!ViewModels.NewRegister.LogonViewModel.IsOldVertifyCode(info.Password) && string.IsNullOrWhiteSpace(info.token))
                {
                    return false;
                }

                return true;
            }
        }
        /// <summary>
        /// Read through on every access and never cached here; null means there is no log-on
        /// record.
        /// </summary>
        public static LogonResponseData UserInfo { get { return LogonViewModel.ViewData.UserInfo; } }
        /// <summary>
        /// Static field initializers run before this body, so both view models already exist when
        /// the resource dictionaries are initialized.
        /// </summary>
        static NewRegisterBuyHelper()
        {
            ResourceDictionaryHelper.Init();
        }

        public static void AutoLogon()
        {
            LogonViewModel.AutoLogon();
        }
        /// <summary>
        /// Shared by ShowCNBuy and ShowWebBrowserCNBuy; isUseWebBrowser picks WebBrowserView over
        /// BrowserView, and both views get the same script object and page height.
        /// </summary>
        private static void ShowBrowser(string url, Window owner, double webHeight, bool isUseWebBrowser)
        {
            // Stays true when the dialog opens and closes normally; the catch below sets it to
            // false, and only then does the fallback further down run.
            bool hasError = true;
            try
            {
                ExtendedWebBrowser.SetBrowserEmulation();
                LogHelper.WriteLog("ShowCNBuy website:url=" + url);
                BuyObjForScript js = new BuyObjForScript();
                BrowserViewBase win = null;
                if (isUseWebBrowser)
                {
                    win = new WebBrowserView(js, webHeight);
                }
                else
                {

                    win = new BrowserView(js, webHeight);
                }

                // Called from the page with the order JSON. Registration runs on a background
                // task, and its outcome goes back to the page's activeState script whether it
                // succeeded or not. Exceptions inside the task are only logged.
                js.ActionGetOrderInfo = (s) =>
                    {
                        OrderInfoJson orderinfo = ConvertHelper.DeserializeObject<OrderInfoJson>(s);
                        Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                LogHelper.WriteLog("CNBuy get order info");
                                bool result = DllWrapper.Weblog.__nabaa111dbbab812e2ffa3ab7.Instance().Register(orderinfo.Email, orderinfo.Code);
                                LogHelper.WriteLog(string.Format("CNBuy register result:{0}", result));
                                if (result)
                                {
                                    CommonUrlAction.OnRegisterStateChanged(DllWrapper.Register.RegisterResult.Succeed, null);
                                    CommonUrlAction.OnRegisterSuccessNaviWebUrl();
                                    CommonUrlAction.OnGACollect("BuyFunction_CN", "ProductAutoRegisteredSuc", "");
                                    // Starts a one-shot validity check of the fresh registration,
                                    // using the current culture, product and this dialog's owner.
                                    RegisterHelper.AutoCheckRegisterState(ResourceDictionaryHelper.CurrentCulture, ResourceDictionaryHelper.ProductInfo.Product, owner);
                                }
                                else
                                {
                                    CommonUrlAction.OnGACollect("BuyFunction_CN", "AutoRegistFailedOnH5Page", "ProgramIssues");
                                }
                                win.InvokeScript("activeState", new object[] { result });
                            }
                            catch (Exception ex)
                            {
                                LogHelper.WriteExceptionLog("ShowCNBuy Register", ex);
                            }
                        });
                    };

                js.ActionGetAgreementUrl = (agreementUrl) =>
                    {
                        CommonUrlAction.OnOpenBrowser(agreementUrl);
                    };

                win.ActionGABuy = () =>
                    {
                        CommonUrlAction.OnGACollect("BuyFunction_CN", "WebSiteUrlClicks", "");
                    };

                win.ActionGASupport = () =>
                {
                    CommonUrlAction.OnGACollect("BuyFunction_CN", "OnlineServiceClicks", "");
                };

                win.OpenUrl(url);
                CommonUrlAction.OnGACollect("BuyFunction_CN", "OpenBuyDialogTimes", "");
                // The close counter below is recorded once this call returns.
                DialogHelper.ShowNoTransparencyDialog(win, 675, "产品购买");
                CommonUrlAction.OnGACollect("BuyFunction_CN", "CloseBuyDialogTimes", "");
            }
            catch (Exception ex)
            {
                LogHelper.WriteExceptionLog("ShowCNBuy", ex);
                hasError = false;
            }

            // This is the fallback after a failed open: it reports the OS caption plus bitness,
            // then sends the user to the URL in the default browser.
            if (!hasError)
            {
                try
                {
                    ManagementClass mn = new ManagementClass("Win32_OperatingSystem");
                    ManagementObjectCollection moc = mn.GetInstances();
                    string os = string.Empty;
                    // Keeps the caption of the last instance returned. With no instances, os stays
                    // empty and ends up as just "_64" or "_32".
                    foreach (ManagementObject mo in moc)
                    {
                        os = mo["Caption"]?.ToString();
                    }

                    if (Environment.Is64BitOperatingSystem)
                    {
                        os += "_64";
                    }
                    else
                    {
                        os += "_32";
                    }


                    CommonUrlAction.OnGACollect("BuyFunction_CN", "OpenBuyDialogFailed", os);
                }
                catch
                {
                    CommonUrlAction.OnGACollect("BuyFunction_CN", "OpenBuyDialogFailed", "");
                }

                CommonUrlAction.OnOpenBrowser(url);
            }
        }

        public static void ShowCNBuy(string url, Window owner, double webHeight = 477)
        {
            ShowBrowser(url, owner, webHeight, false);
        }

        public static void ShowWebBrowserCNBuy(string url, Window owner, double webHeight = 477)
        {
            ShowBrowser(url, owner, webHeight, true);
        }

        public static void ShowRegister()
        {
            if (IsRegisted)
            {
                ShowAccountCenterView();
                return;
            }
            ShowLogonView();
        }

        internal static void ShowLogonView()
        {
            // The dialog is 700 high when a log-on banner is configured and 500 without one.
            double height = 700;
            if (ResourceDictionaryHelper.LogonBanner == null)
            {
                height = 500;
            }
            DialogHelper.ShowSingtonDialog(new LogonView(), height);
        }

        internal static void ShowAccountCenterView()
        {
            DialogHelper.ShowSingtonDialog(new AccountView(), 700);
        }

        public static void CloseRegisterWin()
        {
            try
            {
                // A null window is skipped, and any exception from Close is discarded.
                if (CurrentRegisterWin != null)
                {
                    CurrentRegisterWin.Close();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Returns true when there is no log-on record; otherwise it returns the inverse of
        /// LogonViewModel.RegisterDevices for the given ids.
        /// </summary>
        public static bool IsExceedDeviceLimit(params string[] deviceids)
        {
            if (UserInfo == null)
            {
                return true;
            }
            return !LogonViewModel.RegisterDevices(deviceids);
        }

        public static void ShowDeviceLimitDialog()
        {
            // Reads the code left in ViewData.RegisterDeviceResult; a code of 0 returns without
            // showing a dialog.
            int result = LogonViewModel.ViewData.RegisterDeviceResult;
            LogHelper.WriteLog(string.Format("ShowDeviceLimitDialog:Status={0}:{1}", (EnumResultType)result, result));
            if (result == 0)
            {
                return;
            }
            string msg = "";
            string btn1 = ViewHelper.GetResource("ComRg_Text_OK");
            string btn2 = "";

            // 200015 gets its own message and relabels the buttons as Buy Now and change account.
            // 200006 gets the network message, and any other non-zero code gets the log-in-expired
            // message; in both of those cases btn2 stays empty.
            if (result == 200015)
            {
                msg = ViewHelper.GetResource("ComRg_Text_The_current_registration_has_exceeded_the_maximum_device");
                btn2 = ViewHelper.GetResource("ComRg_Text_chage_account");
                btn1 = ViewHelper.GetResource("ComRg_Text_Buy_Now");
            }
            else if (result == 200006)
            {
                msg = ViewHelper.GetResource("ComRg_Text_Network_abnormal_Please_make_sure_your_network_is_");
            }
            else
            {
                msg = ViewHelper.GetResource("ComRg_Text_Your_login_has_expired_Please_log_in_again_");
            }

            MessageBoxView mb = new MessageBoxView(msg, btn1, btn2);

            DialogHelper.ShowDialog(mb, 422);

            // For 200015, a false DialogResult leads to the log-on dialog and true starts the
            // purchase. A null result only records the close.
            if (result == 200015)
            {
                CommonUrlAction.OnGACollect("DialogOfDeviceLimited", "CloseDialogOfDeviceLimited", "");
                if (false == mb.DialogResult)
                {
                    CommonUrlAction.OnGACollect("DialogOfDeviceLimited", "ChangeAccountClicks", "");
                    ShowLogonView();
                }
                else if (true == mb.DialogResult)
                {
                    CommonUrlAction.OnGACollect("DialogOfDeviceLimited", "BuyNowClicks", "");
                    CommonUrlAction.OnOfficalBuyProduct(EnumBuyType.Logon);
                }
            }
            else if (result == 200006)
            {
                CommonUrlAction.OnGACollect("DialogOfOtherError", "CloseDialogOfOtherError", "");
                if (true == mb.DialogResult)
                {
                    CommonUrlAction.OnGACollect("DialogOfOtherError", "OKButtonClicks", "");
                }
            }
            else
            {
                // For the expired-log-in case, confirming reopens the log-on dialog.
                CommonUrlAction.OnGACollect("DialogOfLoginExpired", "CloseDialogOfLoginExpired", "");
                if (true == mb.DialogResult)
                {
                    CommonUrlAction.OnGACollect("DialogOfLoginExpired", "OKButtonClicks", "");
                    ShowLogonView();
                }
            }
        }

        /// <summary>
        /// Passes the wrapper's start-up web page check straight through, as
        /// RegisterHelper.CheckWebPageUrlOnStart also does.
        /// </summary>
        public static DllWrapper.Register.WebPage CheckWebPageUrlOnStart()
        {
            return DllWrapper.Weblog.__nabaa111dbbab812e2ffa3ab7.Instance().CheckWebPageUrlOnStart();
        }

        /// <summary>
        /// Marked obsolete as an error, so any call fails to compile; UserInfo gives email and
        /// Password directly.
        /// </summary>
        [Obsolete("此方法已无效，直接使用UserInfo属性获取相应信息", true)]
        public static void GetRegisterInfo(out string email, out string code)
        {
            email = UserInfo.email;
            code = UserInfo.Password;
        }
    }
}
