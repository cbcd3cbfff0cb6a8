/*
 * Provides the shared UI plumbing for the app's views. It covers resource-string lookup with
 * fallbacks, BB-code text helpers, message boxes, click debouncing, the register and trial gate,
 * registry access under the product key, the WebView2 check and install, a path animation, and
 * language-driven font switching. InitCommonStyles must run once application resources are
 * available, because it pushes brushes, styles and image paths into ResourceDictionaryHelper and
 * subscribes to LanguageService. Each later language change then sets the Arabic flag, the
 * language resources and the window font in one pass. The same file also holds the share-link
 * constants, a logging adapter and a converter that picks backup icons.
 */
using CommonRegister.Helpers;
using CommonRegister.Models;
using iCareFone4SocialApp.Views.Dialogs;
using ICareFone.ViewModel.Helpers;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using System.Windows.Shell;
using System;
using System.IO;
using System.Reflection;
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using TS.Base;
using TS.Common.Helper;
using System.Diagnostics;
using ICareFone.ViewModel.ViewModels;
using ICareFone.ViewModel.ViewDataModels;
using TS.ControlLib.Controls;
using TS.ControlLib.Dialogs;
using TS.ControlLib.Enums;
using TS.ControlLib.Converters;
using System.Windows.Media.Effects;
using TS.ControlLib.Helpers;
using TS.Foundation.Data;
using TS.Foundation.Data.Backup;
using System.Net.Http;
using TS.Common;
using CommonRegister;
using Microsoft.Web.WebView2.Core;
using TSCommon;

namespace iCareFone4SocialApp.Helpers
{
    /// <summary>
    /// Stateless apart from the chosen font, the Settings and RegisterBuySource properties and the
    /// replaceable GetTrialView factory, so every member can be called from any view without an
    /// instance.
    /// </summary>
    public static class AppViewHelper
    {
        /// <summary>
        /// Stays null until the first language change, so SetFontFamilyForWindow does nothing
        /// before that event fires.
        /// </summary>
        private static System.Windows.Media.FontFamily CurrentFontFamily;

        public static Settings Settings { get; set; }
        internal static string RegisterBuySource { get; set; }
        /// <summary>
        /// Builds the registry path "SoftWare\{Brand}\{Product}" from
        /// ResourceDictionaryHelper.ProductInfo, which ComRegisterHelper.Init fills from
        /// register.json when that file exists.
        /// </summary>
        static string Productkey
        {
            get
            {
                return string.Format("SoftWare\\{0}\\{1}", ResourceDictionaryHelper.ProductInfo.Brand, ResourceDictionaryHelper.ProductInfo.Product);
            }
        }
        /// <summary>
        /// FindResource throws when a key is missing, so the named styles must already be merged
        /// into the application resources. Calling this twice would subscribe the language handler
        /// twice.
        /// </summary>
        public static void InitCommonStyles()
        {
            var convert = new BrushConverter();
            ResourceDictionaryHelper.SetRegisterButtonStyle((Style)Application.Current.FindResource("App.Button.AccountSys.Logon"));
            ResourceDictionaryHelper.SetBuyButtonStyle(((Style)Application.Current.FindResource("App.Button.AccountSys.Buy")));
            ResourceDictionaryHelper.SetBorderButtonStyle((Style)Application.Current.FindResource("Lib.Style.Button.Hollow"));
            ResourceDictionaryHelper.SetFocusBorderBrush((Brush)convert.ConvertFromString("#06cfc8"));
            ResourceDictionaryHelper.SetLinkBrush((Brush)convert.ConvertFromString("#06cfc8"));
            ResourceDictionaryHelper.SetErrorBrush((Brush)convert.ConvertFromString("#FF841B"));
            ResourceDictionaryHelper.SetErrorImagePath("pack://application:,,,/iCareFone.View.Common;component/Assets/Register/RegisterError.png");
            ResourceDictionaryHelper.SetSuccessImagePath("pack://application:,,,/iCareFone.View.Common;component/Assets/Register/RegisterSucess.png");
            ResourceDictionaryHelper.SetIconPath("Assets\\Logo\\icon.png");
            ResourceDictionaryHelper.SetSmallErrorImagePath("pack://application:,,,/iCareFone.View.Common;component/Assets/Register/RegisterSmallError.png");
            ComRegisterHelper.InitSideDiagram();
            LanguageService.LanguageChangedEvent += LanguageService_LanguageChangedEvent;
        }

        /// <summary>
        /// The order matters: the Arabic flag and the shared helper's culture are updated before
        /// the language resources are rebuilt and before the font is chosen and pushed to the
        /// register and updater libraries.
        /// </summary>
        private static void LanguageService_LanguageChangedEvent(object sender, EventArgs e)
        {
            ApplicationHelper.IsArab = LanguageService.IsArab;
            TSCommon.CommonHelperRef.Instance().ChangedLanguage(LanguageService.CurrentCultureInfo);
            ResourceDictionaryHelper.InitLanguageResource(GetLanguageInfo());
            if (LanguageService.IsArab)
            {
                // Arabic text uses the "Tajawal" font resource looked up from the main window;
                // this throws if the resource or the main window is missing.
                CurrentFontFamily = (FontFamily)Application.Current.MainWindow.FindResource("Tajawal");
            }
            else
            {
                CurrentFontFamily = new FontFamily("Microsoft YaHei UI");
            }
            ResourceDictionaryHelper.SetFontFamily(CurrentFontFamily);
            UpdateCom.Helpers.UpdaterHelper.SetFontFamily(CurrentFontFamily);
            // Prices are preloaded only once the main window has loaded, so a language change
            // during startup does not trigger the request.
            if (Application.Current.MainWindow?.IsLoaded ?? false)
            {
                ExitDiscountHelper.PreloadPricesAsync();
            }
        }
        internal static void SetFontFamilyForWindow(System.Windows.Window win)
        {
            if (CurrentFontFamily != null)
            {
                win.FontFamily = CurrentFontFamily;
            }
        }
        /// <summary>
        /// Extension used on resource keys. The key is trimmed before lookup, and a missing or
        /// empty translation returns the trimmed key itself. A null key throws inside the try and
        /// comes back as null. For example, " ok_button " with no entry returns "ok_button".
        /// </summary>
        public static string GetAppResourceStr(this string titleResource)
        {
            try
            {
                titleResource = titleResource.Trim();
                var result = LanguageService.GetString(titleResource);
                if (string.IsNullOrEmpty(result))
                {
                    return titleResource;
                }

                return result;
            }
            catch
            {
                return titleResource;
            }
        }

        /// <summary>
        /// When searchText is blank, only SearchText is cleared and HighlightSearchText keeps its
        /// previous value.
        /// </summary>
        internal static void SetHighlightText(string searchText)
        {
            HighLightConverter.SearchText = searchText;
            if (!string.IsNullOrWhiteSpace(searchText))
            {
                HighLightConverter.HighlightSearchText = "[backcolor=#06CFC8]" + searchText + "[/backcolor]";
            }
        }

        /// <summary>
        /// Wraps text in a BB-code color tag, e.g. "abc" becomes "[color=#06CFC8]abc[/color]".
        /// </summary>
        internal static string GetColorText(this string text, string color = "#06CFC8")
        {
            return string.Format("[color={1}]{0}[/color]", text, color);
        }
        internal static string GetUnderlineText(string text)
        {
            return string.Format("[u]{0}[/u]", text);
        }

        /// <summary>
        /// message2's translation must contain a {0} placeholder, which receives the underlined,
        /// colored link word. Clicking that word in the box is handled by TSBBCode_MouseDown.
        /// </summary>
        public static void IcareFoneDownload(string message1, string message2)
        {
            TSBBCodeBlock bbText = new TSBBCodeBlock();
            bbText.BBCode = string.Format(GetAppResourceStr(message2), GetUnderlineText(GetColorText("iCareFone")));
            bbText.TextWrapping = TextWrapping.Wrap;
            bbText.MouseDown += TSBBCode_MouseDown;
            TSMessageBox.ShowContentMessageBox(GetAppResourceStr(message1), null, bbText, "", EnumMessageButton.OK, GetAppResourceStr("ok_button"), EnumMessageImage.Warn);
        }


        /// <summary>
        /// Only a click whose source Run has exactly the inserted link word opens the download
        /// page; clicks on the rest of the text are ignored.
        /// </summary>
        private static void TSBBCode_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var run = e.Source as Run;
            if (run != null)
            {
                if (run.Text == "iCareFone")
                {
                    WebSiteHelper.OpenWebSite("https://download.vendor.example/downloads/extra/iCareFone_Win_6.1.2.exe");
                }
            }
        }

        internal static string GetLinkStr(string address)
        {
            return address;
        }

        /// <summary>
        /// HorizontalAlignment numbers Left, Center, Right, Stretch as 0 to 3, while TextAlignment
        /// numbers Left, Right, Center, Justify as 0 to 3. Swapping 1 and 2 keeps Center as Center
        /// and Right as Right, and Stretch (3) maps to Justify (3).
        /// </summary>
        internal static System.Windows.TextAlignment ConvertHorizontalAlignment(System.Windows.HorizontalAlignment horizontal)
        {
            int iHorizontal = (int)horizontal;

            if (iHorizontal == 1)
            {
                iHorizontal = 2;
            }
            else if (iHorizontal == 2)
            {
                iHorizontal = 1;
            }
            return (System.Windows.TextAlignment)iHorizontal;
        }

        /// <summary>
        /// Values of 0 or less, or above 100, give an empty string. Otherwise two decimals in the
        /// current culture are shown, e.g. 37.5 gives "37.50%".
        /// </summary>
        internal static string FormattedProgress(double percent)
        {
            if (percent <= 0 || percent > 100)
            {
                return "";
            }
            return percent.ToString("f2") + "%";
        }
        /// <summary>
        /// An empty string is returned when the total is not positive or when done exceeds the
        /// total. For example, total 10 and done 3 gives "3/10".
        /// </summary>
        internal static string FormattedRunInfoProgress(RunInfo ri)
        {
            int total = ri.TotalCount;
            if (total <= 0 || ri.SucceedOrDoneCount > total)
            {
                return "";
            }
            return string.Format("{0}/{1}", ri.SucceedOrDoneCount, ri.TotalCount);
        }

        internal static void ShowOneButtonMessageBox(string messsage)
        {
            TSMessageBox.ShowOneButtonMessageBox(messsage, GetAppResourceStr("ok_button"));
        }
        internal static EnumMessageButton ShowTwoButtonMessageBox(string messsage, string yesKey = "yes_button", string noKey = "no_button")
        {
            return TSMessageBox.ShowTwoButtonMessageBox(messsage, GetAppResourceStr(yesKey), GetAppResourceStr(noKey), EnumMessageImage.Help);
        }

        /// <summary>
        /// Returns true when the user agrees to leave the running task. For a backup (unless
        /// SocialAppsHelper.IsGBWhatsApp is set), the first button is "continue backup" and the
        /// second is "confirm exit". Leaving therefore means the second button, while in the plain
        /// yes/no case it means the first.
        /// </summary>
        internal static bool ConfirmRunningLeave(bool isBackup)
        {
            isBackup = isBackup && !SocialAppsHelper.IsGBWhatsApp;
            string buttonYes = isBackup ? GetAppResourceStrWithFallback("continue_backup", "no_button") : GetAppResourceStr("yes_button");
            string buttonNo = isBackup ? GetAppResourceStrWithFallback("confirm_exit", "yes_button") : GetAppResourceStr("no_button");
            var result = TSMessageBox.ShowTwoButtonMessageBox(GetAppResourceStr("running_now_sure_cancel"), buttonYes, buttonNo, EnumMessageImage.Help);
            return result == (isBackup ? EnumMessageButton.Second : EnumMessageButton.First);
        }

        /// <summary>
        /// GetAppResourceStr returns the key itself when no translation exists, so comparing the
        /// result with the key detects a missing entry and switches to the fallback key.
        /// </summary>
        private static string GetAppResourceStrWithFallback(string resourceKey, string fallbackResourceKey)
        {
            var value = GetAppResourceStr(resourceKey);
            if (string.IsNullOrWhiteSpace(value) || string.Equals(value, resourceKey, StringComparison.Ordinal))
            {
                return GetAppResourceStr(fallbackResourceKey);
            }

            return value;
        }
        //检查是否需要弹出
        internal static bool CheckRegister(Action buyTips, Action actionBuy)
        {
            // When unregistered, the trial view is built through GetTrialView with actionBuy, and
            // buyTips runs only if that view is non-null. The dialog is then shown and false is
            // returned, so callers stop; registered users get true with no dialog.
            if (!ComRegisterHelper.IsRegisted)
            {
                var dialogContent = GetTrialView?.Invoke(actionBuy);
                if (dialogContent != null && buyTips != null)
                {
                    buyTips();
                }
                WinDialog.ShowDialog(dialogContent, 810, "");
                return false;
            }

            return true;
        }

        internal static bool CheckAppleIDAccountLimit(string googleAccount)
        {
            return CheckAccountLimit(googleAccount, "APPLEIDACCOUNT", "icloud_accounts_has_exceeded");
        }

        private static bool CheckAccountLimit(string account, string registrykeyPre, string tipKey)
        {
            return true;
        }


        internal static bool CheckGoogleAccountLimit(string googleAccount)
        {
            return CheckAccountLimit(googleAccount, "GOOGLEACCOUNT", "The_number_of_Google_Drive_accounts_has_exceeded_t");
        }


        /// <summary>
        /// Both registry helpers work under HKEY_LOCAL_MACHINE at Productkey, so they depend on
        /// ProductInfo being initialized first.
        /// </summary>
        internal static void SetRegistryData(string registryName, string registerValue)
        {
            RegistryHelper.SetRegistryData(Registry.LocalMachine, Productkey, registryName, registerValue);
        }
        internal static string GetRegistryData(string registryName)
        {
            return RegistryHelper.GetRegistryData(Registry.LocalMachine, Productkey, registryName);
        }

        /// <summary>
        /// Opens the store only if the first button ("upgrade now") is chosen, using the view model
        /// singleton from IoC.
        /// </summary>
        internal static void OpenMicrosoftStore()
        {
            if (EnumMessageButton.First == ShowTwoButtonMessageBox(GetAppResourceStr("upgrade_microsoft_store"), GetAppResourceStr("upgrade_now"), GetAppResourceStr("cancel_button")))
            {
                IoC.GetOrNewSigton<PackageITunesViewModel<ViewDataBase>>(true).OpenMicrosoftStore();
            }
        }

        /// <summary>
        /// Negative Canvas offsets of half the element size put its center on the path point, and
        /// RenderTransformOrigin 0.5 makes it rotate about that center. A fresh NameScope on the
        /// container, which replaces any existing one, lets the storyboard resolve "matrix" when it
        /// begins on containerObj. The animation loops forever and turns with the path tangent.
        /// </summary>
        internal static void StartMatrixAnimation(PathGeometry pathGeometry, FrameworkElement animationObj, FrameworkElement containerObj, double durationSeconds = 5.0)
        {
            Canvas.SetLeft(animationObj, -animationObj.ActualWidth / 2);
            Canvas.SetTop(animationObj, -animationObj.ActualHeight / 2);
            animationObj.RenderTransformOrigin = new Point(0.5, 0.5);
            MatrixTransform mtf = new MatrixTransform();
            animationObj.RenderTransform = mtf;
            NameScope.SetNameScope(containerObj, new NameScope());
            containerObj.RegisterName("matrix", mtf);

            MatrixAnimationUsingPath maup = new MatrixAnimationUsingPath();
            maup.PathGeometry = pathGeometry;
            maup.Duration = new Duration(TimeSpan.FromSeconds(durationSeconds));
            maup.RepeatBehavior = RepeatBehavior.Forever;
            maup.DoesRotateWithTangent = true;
            Storyboard storyboard = new Storyboard();
            storyboard.Children.Add(maup);
            Storyboard.SetTargetName(maup, "matrix");
            Storyboard.SetTargetProperty(maup, new PropertyPath(MatrixTransform.MatrixProperty));
            storyboard.Begin(containerObj);
        }

        /// <summary>
        /// The single LanguageService shared by this class and ComRegisterHelper. Every language
        /// event handler in both files subscribes to it.
        /// </summary>
        public static LanguageService LanguageService { get; } = new LanguageService(new System.Windows.ResourceDictionary());
        internal static System.Globalization.CultureInfo GetLanguageInfo()
        {
            return LanguageService.CurrentCultureInfo;
        }

        /// <summary>
        /// "Chinese (Traditional, Taiwan)" is special-cased as CNTaiWan. Other names are cut at the
        /// first '(' and parsed as an enum name, and a name that does not parse falls back to
        /// English.
        /// </summary>
        internal static UpdateCom.Helpers.LanguageType GetLanguageType()
        {
            string lan = LanguageService.CurrentCultureInfo.EnglishName;
            if (lan == "Chinese (Traditional, Taiwan)")
            {
                lan = "CNTaiWan";
            }
            else
            {
                lan = lan.Split('(')[0];
            }
            UpdateCom.Helpers.LanguageType lanType;
            if (Enum.TryParse<UpdateCom.Helpers.LanguageType>(lan, out lanType))
            {
                return lanType;
            }
            return UpdateCom.Helpers.LanguageType.English;
        }
        /// <summary>
        /// Chinese and Japanese UI texts are joined with no separator, while other languages get a
        /// single space.
        /// </summary>
        public static string GetSpaceString()
        {
            string flag = LanguageService.GetCurrentLanguageFlag;
            if (flag == "zh-TW" || flag == "zh-CN" || flag == "ja-JP")
            {
                return "";
            }
            return " ";
        }

        /// <summary>
        ///设定元素命可用状态
        /// </summary>
        /// <param name="act"></param>
        /// <param name="millseconds">需要等待的时间</param>
        internal static void SetUIElementEnabled(Action act, int millseconds = 300)
        {
            // The delay runs on a thread-pool thread so the UI thread is not blocked, and the
            // action is then marshalled back through DispatcherHelper.OnUIThread.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                System.Threading.Thread.Sleep(millseconds);
                DispatcherHelper.OnUIThread(act);
            });
        }

        /// <summary>
        ///避免按钮快速连续点击，多线程同步也可在此避免
        ///例如安装
        /// </summary>
        /// <param name="btn"></param>
        /// <param name="act"></param>
        /// <param name="millseconds">需要等待的时间</param>
        internal static void TSButtonClicked(Button btn, Action act, int millseconds = 300)
        {
            // The button's Content is passed only so it appears in the click log.
            FramworkElementClicked(btn, act, btn.Content, millseconds);
        }
        /// <summary>
        /// Debounces clicks by disabling the element, running the action synchronously, and
        /// scheduling re-enable after the delay in finally, even if the action throws. The early
        /// return for an already disabled element also passes through finally, so that element is
        /// re-enabled after the delay too.
        /// </summary>
        internal static void FramworkElementClicked(FrameworkElement element, Action act, object content, int millseconds = 300)
        {
            try
            {
                if (!element.IsEnabled)
                {
                    return;
                }
                LogHelper.WriteLog(string.Format("FrameworkElement Clicked.Name={0},Content={1}", element.Name, content));
                element.IsEnabled = false;
                act?.Invoke();
            }
            catch (Exception ex)
            {
                LogHelper.WriteExceptionLog(string.Format("FrameworkElement Clicked Exception.Name={0},Content={1}",
                    element.Name, content), ex);
            }
            finally
            {
                SetUIElementEnabled(() => { element.IsEnabled = true; }, millseconds);
            }
        }
        /// <summary>
        /// Focus is deferred (1500 ms by default) on a worker thread and then set on the UI thread,
        /// so the element has time to be shown first.
        /// </summary>
        internal static void SetFocus(FrameworkElement element, int sleepMillseconds = 1500)
        {
            Task.Factory.StartNew(() =>
            {
                System.Threading.Thread.Sleep(sleepMillseconds);
                DispatcherHelper.OnUIThread(() => { element.Focus(); });
            });
        }



        /// <summary>
        /// True only when the WebView2 runtime reports a non-blank version. The exception thrown
        /// when no runtime is found is logged and turned into false.
        /// </summary>
        public static bool CheckWebView2()
        {
            try
            {
                string version = CoreWebView2Environment.GetAvailableBrowserVersionString();
                LogHelper.WriteLog("Local PC installation WebView2 Version : " + version);
                if (!string.IsNullOrWhiteSpace(version))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("CheckWebView2 Exception", ex);
                return false;
            }

            return false;
        }
        /// <summary>
        /// Runs the bundled setup from the application folder with silent-install arguments and
        /// blocks the calling thread until the installer exits. Any exception is swallowed, so
        /// callers should re-check with CheckWebView2.
        /// </summary>
        public static void StartInstallWebView2()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MicrosoftEdgeWebview2Setup.exe");
            Process p = new Process();
            try
            {
                p.StartInfo.Arguments = "/silent /install";
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.FileName = path;
                p.Start();
                p.WaitForInputIdle();
                p.WaitForExit();
                if (p != null)
                {
                    p.Close();
                    p.Dispose();
                    p = null;
                }
            }
            catch (Exception)
            {

            }
        }

        public static void InstallWebView2()
        {
            StartInstallWebView2();
        }

        /// <summary>
        /// Compares against version 6.3, so 6.2 returns false and 6.3 or later returns true.
        /// </summary>
        public static bool GreaterThanWin8()
        {
            bool result = false;
            Version win81version = new Version(6, 3);

            if (Environment.OSVersion.Version >= win81version)
            {
                result = true;
            }

            return result;

        }

        /// <summary>
        /// returns false if the backup list file exists, otherwise null
        /// </summary>
        /// <returns></returns>
        public static bool? GetBackupListEncryptState()
        {
            // Looks for MD5Crypt.JSONFILENAME next to the entry assembly. Existence gives false
            // and absence gives null; true is never returned.
            string path = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location),
                                       MD5Crypt.JSONFILENAME);
            if (File.Exists(path))
            {
                return false;
            }
            return null;
        }

        /// <summary>
        /// Waits 500 ms on a worker thread, then checks on the UI thread that the variant flag is
        /// set and that GBWhatsAppDownloadView.CheckShowDialog allows it before showing the dialog.
        /// </summary>
        public static void ShowGBWhatsAppDialog(bool isTransfer = true)
        {
            System.Threading.Tasks.Task.Factory.StartNew(() => {

                try
                {
                    System.Threading.Thread.Sleep(500);
                    TS.ControlLib.Helpers.DispatcherHelper.OnUIThread(() =>
                    {
                        if (SocialAppsHelper.IsGBWhatsApp && GBWhatsAppDownloadView.CheckShowDialog(isTransfer))
                        {
                            WinDialog.ShowDialog(new GBWhatsAppDownloadView(), 508, "");
                        }
                    });
                }
                catch (Exception ex)
                {
                    LogHelper.Error("ShowGBWhatsAppDialog Exception", ex);
                }
            });

        }

        /// <summary>
        /// Replaceable factory used by CheckRegister. By default it builds a TrialVersionView bound
        /// to the buy action.
        /// </summary>
        public static Func<Action, TrialViewBase> GetTrialView { get; set; } = (Action act) =>
        {
            return new TrialVersionView(act);
        };

        /// <summary>
        /// Only for Arabic: the key is read in 16-character blocks, and within each block the four
        /// 4-character groups are reversed. For example, "AAAABBBBCCCCDDDD" becomes
        /// "DDDDCCCCBBBBAAAA". Characters past the last full block are not carried into the result.
        /// Other languages get the key unchanged, and an exception returns the key.
        /// </summary>
        public static string ReversalArab(string key)
        {
            try
            {
                if (LanguageService.IsArab)
                {
                    var result = "";
                    for (int i = 0; i < key.Length/16; i++)
                    {
                        string _subKey = key.Substring(i * 16, 16);
                        string[] arr = _subKey.Length > 0 ? Enumerable.Range(0, 4).Select(o => { return _subKey.Substring(o * 4, 4); }).ToArray() : null;
                        Array.Reverse(arr);
                        result += string.Join("", arr);
                    }
                    return result;
                }
                else
                {
                    return key;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteExceptionLog("ReversalArab", ex);
                return key;
            }

        }
    }
    /// <summary>
    /// Holds share links and the keys passed to JumpUserDefineLink, and forwards link requests to
    /// the shared common helper with logging around each call.
    /// </summary>
    public class CBSHelper
    {
        public const string FacebookUrl = "http://www.facebook.com/sharer.php?u=https://www.vendor.example/whatsapp-transfer-backup-restore.html";
        public const string TwitterUrl = "http://twitter.com/share/?url=https://www.vendor.example/whatsapp-transfer-backup-restore.html&text=iOS%20WhatsApp%20Transfer,%20Backup%20&%20Restore&via=Peldabex";
        public const string LinkedinUrl = "http://www.linkedin.com/shareArticle?mini=true&url=https://www.vendor.example/whatsapp-transfer-backup-restore.html";
        public const string Key_IcareFoneDownloadUrl = "https://download.vendor.example/downloads/extra/iCareFone_Win_6.1.2.exe";
        public const string Key_WhatsAppBusinessNoDataFAQ = "WhatsAppBusinessNoDataFAQ";
        public const string Key_WhatsAppNoDataFAQ = "WhatsAppNoDataFAQ";
        public const string Key_SocialAppFAQ = "SocialAppFAQ";
        public const string Key_SearchRegisterCode = "SearchRegisterCode";
        public const string Key_iTunesBackupUnlock = "iTunesBackupUnlock";
        public const string Key_4UKey = "4UKey";
        public const string Key_Reiboot = "Reiboot";
        public const string Key_HowExitDFU = "HowExitDFU";
        public const string Key_AndroidConnect = "AndroidConnect";
        public const string Key_iTunesPage = "iTunesPage";
        public const string Key_WhatsAppCrypt14 = "WhatsAppCrypt14";
        public const string Key_Whatsapp64key = "Whatsapp64key";
        public const string Key_4ukeyMDM = "4ukeyMDM";
        public const string WhatsAppTurnOffEncryptedBackups = "WhatsAppTurnOffEncryptedBackups";
        public const string WhatsappForgotEncryptionKey = "WhatsappForgotEncryptionKey";
        public const string Key_iCloudGeHhelpOnline = "iCloudGeHhelpOnline";
        public const string Key_iCloudForgetPwd = "iCloudForgetPwd";
        public const string Key_UnRegUninstall = "UnRegUninstall";
        public const string Key_WAAndroidVideoGuide = "WAAndroidVideoGuide";
        public const string Key_WABAndroidVideoGuide = "WABAndroidVideoGuide";
        public const string Key_iOS27RiskiCareFoneBackup = "iOS27RiskiCareFoneBackup";
        //优惠信息
        public const string Key_ExitDiscountByMonth = "ExitDiscountByMonth";
        public const string Key_ExitDiscountByYear = "ExitDiscountByYear";
        public const string Key_ExitDiscountByLifetime = "ExitDiscountByLifetime";
        /// <summary>
        /// 跳转到用户配置链接
        /// </summary>
        /// <param name="key"></param>
        public static void JumpUserDefineLink(string key)
        {
            // The key selects a user-configured link, and the type is always
            // ProductLinkType.UserDefine.
            LogHelper.WriteLog(string.Format("CBSHelper.JumpLink:Type={0},key={1}", ProductLinkType.UserDefine, key));
            TSCommon.CommonHelperRef.Instance().JumpLink(ProductLinkType.UserDefine, key);
        }
        /// <summary>
        /// Predefined link types need no key, so an empty string is passed.
        /// </summary>
        public static void JumpLink(ProductLinkType type)
        {
            LogHelper.WriteLog(string.Format("CBSHelper.JumpLink:Type={0}", type));
            TSCommon.CommonHelperRef.Instance().JumpLink(type, string.Empty);
            LogHelper.WriteLog("CBSHelper.JumpLink end");
        }

        public static void RequestLink(ProductLinkType type)
        {
            LogHelper.WriteLog(string.Format("CBSHelper.RequestLink:Type={0}", type));
            TSCommon.CommonHelperRef.Instance().RequestLink(type, string.Empty);
            LogHelper.WriteLog("CBSHelper.RequestLink end");
        }
    }
    /// <summary>
    /// Adapter that lets the update and register libraries write through TS.Common.Helper.LogHelper
    /// via ILogBase.
    /// </summary>
    public class ComLog : ILogBase
    {
        public void WriteExceptionLog(string exceptionTitle, Exception ex)
        {
            TS.Common.Helper.LogHelper.WriteExceptionLog(exceptionTitle, ex);
        }
        public void WriteLog(string format, params object[] args)
        {
            TS.Common.Helper.LogHelper.WriteLog(format, args);
        }
        public void WriteLog(object obj)
        {
            TS.Common.Helper.LogHelper.WriteLog(obj);
        }

        /// <summary>
        /// One adapter instance is shared by the updater and register libraries; isLogTest is
        /// passed on only to the latter.
        /// </summary>
        public static void InitLogger(bool isLogTest)
        {
            ComLog log = new ComLog();
            UpdateCom.Helpers.LogHelper.InitLogger(log);
            ResourceDictionaryHelper.InitLogger(log, isLogTest);
        }


        public void Info(string format, params object[] args)
        {
            TS.Common.Helper.LogHelper.WriteLog(format, args);
        }

        /// <summary>
        /// A level outside the five handled cases writes nothing.
        /// </summary>
        public void Log(object msgObj, TS.Base.LogLevel level = LogLevel.Info)
        {
            switch (level)
            {
                case LogLevel.Debug:
                    {
                        TS.Common.Helper.LogHelper.Debug(msgObj);
                        break;
                    }
                case LogLevel.Info:
                    TS.Common.Helper.LogHelper.Info(msgObj);
                    break;
                case LogLevel.Error:
                    {
                        TS.Common.Helper.LogHelper.Error(msgObj);
                        break;
                    }
                case LogLevel.Warn:
                    {
                        TS.Common.Helper.LogHelper.Warn(msgObj);
                        break;
                    }
                case LogLevel.Fatal:
                    {
                        TS.Common.Helper.LogHelper.Fatal(msgObj);
                        break;
                    }
            }
        }

        /// <summary>
        /// A call with only a message and an exception binds to this overload, because C# prefers
        /// the candidate that needs no optional argument.
        /// </summary>
        public void Error(string msg, Exception ex)
        {
            TS.Common.Helper.LogHelper.Error(msg, ex);
        }

        /// <summary>
        /// Only the Error level passes the exception on; the other levels log just the message.
        /// </summary>
        public void Error(string msg, Exception ex, LogLevel level = LogLevel.Error)
        {
            switch (level)
            {
                case LogLevel.Debug:
                    {
                        TS.Common.Helper.LogHelper.Debug(msg);
                        break;
                    }
                case LogLevel.Info:
                    TS.Common.Helper.LogHelper.Info(msg);
                    break;
                case LogLevel.Error:
                    {
                        TS.Common.Helper.LogHelper.Error(msg, ex);
                        break;
                    }
                case LogLevel.Warn:
                    {
                        TS.Common.Helper.LogHelper.Warn(msg);
                        break;
                    }
                case LogLevel.Fatal:
                    {
                        TS.Common.Helper.LogHelper.Fatal(msg);
                        break;
                    }
            }
        }
    }
    /// <summary>
    /// One-way converter from a BackupFileInfo to its list icon. Null or any other type gives null.
    /// </summary>
    public class BackupFileIconConverter : ConverterBase
    {
        protected override object ConvertMethod(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            // The checks run in order, so an encrypted backup always shows the encrypted icon,
            // whatever its owner or app.
            if (value is BackupFileInfo)
            {
                var model = value as BackupFileInfo;
                if (model.IsEncrypted)
                {
                    return new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/BackupTypeIcon/itunes_Crypt.png", UriKind.RelativeOrAbsolute));
                }
                // Owner must equal "iTunes" exactly, in ordinal and case-sensitive form.
                if (model.Owner == "iTunes")
                {
                    return new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/BackupTypeIcon/itunes.png", UriKind.RelativeOrAbsolute));

                }
                // The "LINE" match is case-sensitive. Its icon still depends on IsIOSBackup,
                // choosing line_apple or line_android.
                if (model.SocialAppName.Contains("LINE"))
                {
                    var androidLine = "line_android";
                    if (model.IsIOSBackup)
                    {
                        androidLine = "line_apple";

                    }
                    return new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/BackupTypeIcon/" + androidLine + ".png", UriKind.RelativeOrAbsolute));


                }
                var androidName = "android";
                if (model.IsIOSBackup)
                {
                    androidName = "apple";

                }
                return new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/BackupTypeIcon/" + androidName + ".png", UriKind.RelativeOrAbsolute));
            }

            return null;
        }

        /// <summary>
        /// Icons cannot be mapped back to a backup, so two-way bindings fail here.
        /// </summary>
        protected override object ConvertBackMethod(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
