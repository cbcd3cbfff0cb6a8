/*
 * Provides static helpers around the register wrapper returned by
 * DllWrapper.Weblog.__nabaa111dbbab812e2ffa3ab7.Instance(): registration queries, device counting,
 * and the WPF MainWin dialogs that show register or error state through the shared MainViewModel.
 * Every window path first calls SetInfos to load the language and product name, then builds
 * MainWin on the UI dispatcher. AutoCheckRegisterState subscribes to the wrapper's validity event,
 * starts the check and stores the culture, owner and IsAutoCheck values. The event handler reads
 * those values, may pop a prompt, clears the registration on any non-success result and then
 * unsubscribes itself.
 */
using CommonRegister.HelpersInternal;
using CommonRegister.Models.HttpJsons;
using CommonRegister.Views;
using CommonRegister.Views.ViewControls;
using DllWrapper.Register;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Windows;
using System.Management;
using CommonRegister.ViewModels;
using CommonRegister.Web;

namespace CommonRegister.Helpers
{
    public class RegisterHelper
    {
        static RegisterHelper()
        {
            ResourceDictionaryHelper.Init();
        }
        /// <summary>
        /// 单例
        /// </summary>
        [Obsolete("此方法已无效，该对象的方法已全部改成静态方法，将解决方案中所有的RegisterHelper.Instance替换成RegisterHelper即可", true)]
        public static RegisterHelper Instance { get { return null; } }
        /// <summary>
        /// Culture saved by AutoCheckRegisterState for the prompt window, since the validity event
        /// carries none.
        /// </summary>
        static CultureInfo _languageTP = new CultureInfo("en-us");
        /// <summary>
        /// Owner saved by AutoCheckRegisterState; methods that take an owner parameter hide this
        /// field and leave it unchanged.
        /// </summary>
        static Window owner;//窗口的宿主窗口
        /// <summary>
        /// Set by AutoCheckRegisterState and cleared when either register window is opened
        /// directly. A later validity result therefore pops a prompt only if no direct open has
        /// happened since the check.
        /// </summary>
        static bool IsAutoCheck = false;//是否在做自动检查，true,则根据结果显示注册出问题提示界面

        #region register help functions
        /// <summary>
        /// Prefixes every message so entries from this class can be told apart in the shared log.
        /// </summary>
        internal static void WriteLog(string log)
        {
            LogHelper.WriteLog("RegisterHelper Log:" + log);
        }

        /// <summary>
        /// Fills RegisterErrorInfo with the device-limit text plus the continue-using line
        /// formatted with the product name, then opens MainWin in BlackOrWithOutAccount state.
        /// </summary>
        public static void ShowDeviceLimitDialog(string[] deviceids, string productName, CultureInfo culture, Window owner)
        {
            SetInfos(culture, productName);
            MainViewModel.Instance.RegisterErrorInfo =
                Application.Current.TryFindResource("CommonRg_register_exceeded_pc_device").ToString() + " " +
                string.Format(Application.Current.TryFindResource("CommonRg_ContinueUsing").ToString(), Application.Current.Resources["CommonRg_ProductName"]);
            ShowRegisterWin(culture, productName, owner, RegisterState.BlackOrWithOutAccount);
        }
        /// <summary>
        /// 显示错误对话框，用在程序桥内，不是程序包已经作废，直接统一显示超出设备或者设备锁定
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="errorMsg">错误信息，为空则显示超出设备提示</param>
        public static void ShowErrorDialog(Window owner, string errorMsg = "")
        {
            // A blank or whitespace errorMsg falls back to the same device-limit text as
            // ShowDeviceLimitDialog. Both paths use the culture and product already set in
            // ResourceDictionaryHelper.
            if (string.IsNullOrWhiteSpace(errorMsg))
            {
                MainViewModel.Instance.RegisterErrorInfo =
                    Application.Current.TryFindResource("CommonRg_register_exceeded_pc_device").ToString() + " " +
                    string.Format(Application.Current.TryFindResource("CommonRg_ContinueUsing").ToString(), Application.Current.Resources["CommonRg_ProductName"]);
            }
            else
            {
                MainViewModel.Instance.RegisterErrorInfo = errorMsg;
            }
            ShowRegisterWin(ResourceDictionaryHelper.CurrentCulture, ResourceDictionaryHelper.ProductInfo.Product, owner, RegisterState.BlackOrWithOutAccount);
        }

        /// <summary>
        /// Counts ids the wrapper does not know yet and returns true as soon as used plus new
        /// exceeds the limit. A limit of 0 returns false without checking, as does an empty array.
        /// Example: with limit 3, used 2, and ids A and B both unknown, A gives 2+1=3, which is not
        /// over, and B gives 2+2=4, which is over, so the result is true.
        /// </summary>
        public static bool IsExceedDeviceLimit(string[] deviceids)
        {
            DllWrapper.Register.RegisterWrapper wrapper = DllWrapper.Weblog.__nabaa111dbbab812e2ffa3ab7.Instance();
            int newDeviceCount = 0;
            int deviceLimit = wrapper.GetLicenceInfo().DeviceLimit;
            if (deviceLimit == 0)
            {
                return false;
            }
            int usedDeviceCount = wrapper.GetUsedDeviceCount();
            WriteLog(string.Format("Get LicenceInfo, DeviceLimit={0},UsedCount={1}", deviceLimit, usedDeviceCount));
            foreach (var deviceid in deviceids)
            {
                if (!wrapper.ExistDeviceID(deviceid))
                {
                    newDeviceCount++;
                    WriteLog(string.Format("Device {0} is not used before. New Device count={1}", deviceid, newDeviceCount));
                    if (usedDeviceCount + newDeviceCount > deviceLimit)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public static bool IsRegsitered()
        {
            return DllWrapper.Weblog.__nabaa111dbbab812e2ffa3ab7.Instance().IsRegsitered();
        }

        public static void GetRegisterInfo(out string email, out string code)
        {
            DllWrapper.Register.RegisterWrapper wrapper = DllWrapper.Weblog.__nabaa111dbbab812e2ffa3ab7.Instance();
            email = wrapper.GetRegEmail();
            code = wrapper.GetRegCode();
        }

        /// <summary>
        /// Adds the id only when the wrapper does not report it already, so repeated calls with one
        /// id add it once.
        /// </summary>
        public static void AddRegisterDevice(string deviceid)
        {
            DllWrapper.Register.RegisterWrapper wrapper = DllWrapper.Weblog.__nabaa111dbbab812e2ffa3ab7.Instance();
            if (!wrapper.ExistDeviceID(deviceid))
            {
                wrapper.AddDeviceID(deviceid);
            }
        }

        /// <summary>
        /// A blank productName leaves the CommonRg_ProductName resource as it was.
        /// </summary>
        internal static void SetInfos(CultureInfo culture, string productName)
        {
            ResourceDictionaryHelper.InitLanguageResource(culture);
            if (!string.IsNullOrWhiteSpace(productName))
            {
                Application.Current.Resources["CommonRg_ProductName"] = productName;
            }
            MainViewModel.Instance.CurrentLanguage = culture;
        }

        /// <summary>
        /// Registered users get the info window in RegisterSuccess state; everyone else gets the
        /// register window in its default CanRegister state.
        /// </summary>
        public static void ShowReigster(CultureInfo culture, string productName, Window owner)
        {
            if (DllWrapper.Weblog.__nabaa111dbbab812e2ffa3ab7.Instance().IsRegsitered())
            {
                ShowRegisterInfoWin(culture, productName, owner);
                return;
            }
            ShowRegisterWin(culture, productName, owner);
        }

        /// <summary>
        /// 展示主窗口
        /// </summary>
        /// <param name="culture"></param>
        /// <param name="productName"></param>
        /// <param name="owner"></param>
        private static void ShowRegisterWin(CultureInfo culture, string productName, Window owner, RegisterState state = RegisterState.CanRegister)
        {
            SetInfos(culture, productName);
            // Opening the window directly cancels any pending auto-check prompt.
            IsAutoCheck = false;
            // Dispatcher.Invoke blocks the caller until the modal ShowDialog below returns. This
            // lets it run from non-UI threads, and it returns only after the window closes;
            // exceptions inside are discarded.
            Application.Current.Dispatcher.Invoke(() =>
            {
                try
                {
                    MainWin win = new MainWin()
                    {
                        DataContext = MainViewModel.Instance,
                    };
                    MainViewModel.Instance.RgState = state;
                    MainViewModel.Instance.InitImages();
                    // An Arabic UI mirrors the window; every other language keeps left-to-right.
                    if (culture.TwoLetterISOLanguageName == "ar")
                    {
                        win.FlowDirection = FlowDirection.RightToLeft;
                    }
                    if (owner != null)
                    {
                        win.Owner = owner;
                    }
                    win.ShowDialog();
                }
                catch (Exception)
                {

                }
            });
        }
        /// <summary>
        /// 自动检查是否注册出问题
        /// </summary>
        /// <param name="culture"></param>
        /// <param name="productName"></param>
        /// <param name="winOwner"></param>
        public static void AutoCheckRegisterState(CultureInfo culture, string productName, Window winOwner)
        {
            SetInfos(culture, productName);
            // Removing before adding keeps exactly one subscription however often this is called;
            // removing a handler that is not attached does nothing.
            DllWrapper.Weblog.__nabaa111dbbab812e2ffa3ab7.Instance().CheckRegisterValidEvent -= new CheckRegisterValidEventHandler(RegisterHelper_CheckRegisterValidEvent);
            DllWrapper.Weblog.__nabaa111dbbab812e2ffa3ab7.Instance().CheckRegisterValidEvent += new CheckRegisterValidEventHandler(RegisterHelper_CheckRegisterValidEvent);
            // The result reaches RegisterHelper_CheckRegisterValidEvent, which reads the three
            // fields set just below.
            DllWrapper.Weblog.__nabaa111dbbab812e2ffa3ab7.Instance().CheckRegisterInfoValid(false);

            IsAutoCheck = true;
            _languageTP = culture;
            owner = winOwner;
        }

        /// <summary>
        /// The outer catch covers SetInfos and the dispatcher call, while the inner catch only
        /// guards window creation and display.
        /// </summary>
        private static void ShowRegisterInfoWin(CultureInfo culture, string productName, Window owner)
        {
            try
            {
                SetInfos(culture, productName);
                IsAutoCheck = false;

                Application.Current.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        MainWin win = new MainWin()
                        {
                            DataContext = MainViewModel.Instance,
                        };
                        MainViewModel.Instance.RgState = RegisterState.RegisterSuccess;
                        MainViewModel.Instance.InitImages();
                        MainViewModel.Instance.WelcomeString = string.Format(Application.Current.TryFindResource("CommonRg_WelcomeUse").ToString(), Application.Current.TryFindResource("CommonRg_ProductName").ToString());
                        MainViewModel.Instance.GetRegisterInfo();
                        if (culture.TwoLetterISOLanguageName == "ar")
                        {
                            win.FlowDirection = FlowDirection.RightToLeft;
                        }
                        if (owner != null)
                        {
                            win.Owner = owner;
                        }
                        win.ShowDialog();
                    }
                    catch (Exception)
                    {

                    }
                });
            }
            catch
            {

            }
        }

        /// <summary>
        /// Handles the outcome of AutoCheckRegisterState's validity check and then detaches itself,
        /// so each AutoCheckRegisterState call is handled at most once.
        /// </summary>
        private static void RegisterHelper_CheckRegisterValidEvent(object sender, RegisterResult state)
        {
            try
            {
                MainViewModel.Instance.GetRegisterInfo();
                Application.Current.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        string msg1 = string.Empty;
                        // The returns in this switch leave only the dispatcher lambda; the
                        // clean-up after Invoke still runs for every state, including
                        // NetWorkError.
                        switch (state)
                        {
                            case RegisterResult.Succeed:
                                return;
                            // These two cases set the prompt flag but leave RgState unchanged; the
                            // later cases also switch RgState to BlackOrWithOutAccount.
                            case RegisterResult.BlackCode:
                            case RegisterResult.CodeNotInServer:
                                MainViewModel.Instance.AutoRgState = AutoCheckRgState.ShowPrompt;
                                msg1 = Application.Current.TryFindResource("CommonRg_InvaliedCode").ToString();
                                break;
                            case RegisterResult.CodeExpired:
                                MainViewModel.Instance.AutoRgState = AutoCheckRgState.ShowPrompt;
                                MainViewModel.Instance.RgState = RegisterState.BlackOrWithOutAccount;
                                msg1 = Application.Current.TryFindResource("CommonRg_register_code_expired").ToString();
                                break;
                            case RegisterResult.ExceedCodeCount:
                                MainViewModel.Instance.AutoRgState = AutoCheckRgState.ShowPrompt;
                                MainViewModel.Instance.RgState = RegisterState.BlackOrWithOutAccount;
                                msg1 = Application.Current.TryFindResource("CommonRg_register_exceeded_pc_count").ToString();
                                break;
                            case RegisterResult.InvalidCode:
                                MainViewModel.Instance.AutoRgState = AutoCheckRgState.ShowPrompt;
                                MainViewModel.Instance.RgState = RegisterState.BlackOrWithOutAccount;
                                msg1 = Application.Current.TryFindResource("CommonRg_InvaliedCode").ToString();
                                break;
                            case RegisterResult.NoRecordOnSearch:
                                MainViewModel.Instance.AutoRgState = AutoCheckRgState.ShowPrompt;
                                MainViewModel.Instance.RgState = RegisterState.BlackOrWithOutAccount;
                                msg1 = Application.Current.TryFindResource("CommonRg_register_code_no_record").ToString();
                                break;
                            case RegisterResult.ExceedDeviceLimit:
                                MainViewModel.Instance.AutoRgState = AutoCheckRgState.ShowPrompt;
                                MainViewModel.Instance.RgState = RegisterState.BlackOrWithOutAccount;
                                msg1 = Application.Current.TryFindResource("CommonRg_register_exceeded_pc_device").ToString();
                                break;
                            // A network failure changes RgState only and shows no prompt.
                            case RegisterResult.NetWorkError:
                                MainViewModel.Instance.RgState = RegisterState.RegisterOutOffNetWork;
                                return;
                            // An unlisted state leaves msg1 empty and AutoRgState as it was, so a
                            // prompt appears only if an earlier result left ShowPrompt set.
                            default:
                                break;

                        }
                        // Example: CodeExpired gives the expired-code text, a space, then
                        // CommonRg_ContinueUsing with the product name filled into its
                        // placeholder.
                        msg1 = msg1 + " " + string.Format(Application.Current.TryFindResource("CommonRg_ContinueUsing").ToString(), Application.Current.Resources["CommonRg_ProductName"]);
                        // A false IsAutoCheck means a register window was opened directly since
                        // the check, so no second window appears.
                        if (MainViewModel.Instance.AutoRgState == AutoCheckRgState.ShowPrompt && IsAutoCheck)
                        {
                            MainViewModel.Instance.RegisterErrorInfo = msg1;
                            MainWin win = new MainWin()
                            {
                                DataContext = MainViewModel.Instance,
                            };

                            MainViewModel.Instance.InitImages();
                            MainViewModel.Instance.CurrentLanguage = _languageTP;

                            if (_languageTP.TwoLetterISOLanguageName == "ar")
                            {
                                win.FlowDirection = FlowDirection.RightToLeft;
                            }
                            if (owner != null)
                            {
                                win.Owner = owner;
                                // Show below is non-modal, so the owner is made to ignore mouse
                                // input instead.
                                owner.IsHitTestVisible = false;
                            }
                            win.Show();
                        }
                    }
                    catch (Exception ex)
                    {
                        WriteLog("RegisterHelper_CheckRegisterValidEvent exception:" + ex.Message + " ");
                    }
                });

                // Any non-success result, network errors included, removes the stored registration
                // and notifies listeners of the unregistering and of the new state.
                if (state != RegisterResult.Succeed)
                {
                    DllWrapper.Weblog.__nabaa111dbbab812e2ffa3ab7.Instance().RemoveRegisterInfo();
                    CommonUrlAction.OnUnRegisterSuccess();
                    CommonUrlAction.OnRegisterStateChanged(state, null);
                }
                // Detaching here makes the handler one-shot; AutoCheckRegisterState attaches it
                // again for the next check.
                DllWrapper.Weblog.__nabaa111dbbab812e2ffa3ab7.Instance().CheckRegisterValidEvent -= new CheckRegisterValidEventHandler(RegisterHelper_CheckRegisterValidEvent);
            }
            catch { }
        }

        /// <summary>
        /// Same passthrough as NewRegisterBuyHelper.CheckWebPageUrlOnStart.
        /// </summary>
        public static WebPage CheckWebPageUrlOnStart()
        {
            return DllWrapper.Weblog.__nabaa111dbbab812e2ffa3ab7.Instance().CheckWebPageUrlOnStart();
        }
        #endregion
    }
}
