/*
 * Static settings the host hands to the library before showing any view. The culture and product
 * info chosen here decide the texts, the right-to-left switch and, through ConvertHelper, the
 * storage path and encryption key. The texts table starts with library defaults.
 * InitLanguageResource then merges it with the application's resources in both directions. The
 * Set* methods only store styles, brushes and paths, which views read later; null means the host
 * gave none.
 */
using CommonRegister.Models;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TS.Base;

namespace CommonRegister.Helpers
{
    /// <summary>
    /// The library's settings from its host: product, language and texts, log sink, and the styles,
    /// brushes and images its views use.
    /// </summary>
    public static class ResourceDictionaryHelper
    {
        /// <summary>
        /// The texts the library shows. The ComRg_* ones come from the host's language resources;
        /// the CommonRg_* ones (old register window) are English unless the host gives them.
        /// </summary>
        private static readonly Dictionary<string, string> texts = new Dictionary<string, string>
        {
            { "ComRg_Text_OK", null },
            { "ComRg_Text_Buy_Now", null },
            { "ComRg_Text_chage_account", null },
            { "ComRg_Text_Network_abnormal_Please_make_sure_your_network_is_", null },
            { "ComRg_Text_The_current_registration_has_exceeded_the_maximum_device", null },
            { "ComRg_Text_Your_login_has_expired_Please_log_in_again_", null },
            { "ComRg_Text_Unlimited_Device_s_", null },
            { "ComRg_Text_Unlimited_Computer_s_", null },
            { "ComRg_Text__0_Device_s_Total_1_Device_s_", null },
            { "ComRg_Text__0_Computer_s_Total_1_Computer_s_", null },
            { "CommonRg_ProductName", "" },
            { "CommonRg_WelcomeUse", "Welcome to {0}." },
            { "CommonRg_ContinueUsing", "Please register again to continue using {0}." },
            { "CommonRg_InvaliedCode", "The licence code is invalid." },
            { "CommonRg_register_code_expired", "The licence code has expired." },
            { "CommonRg_register_code_no_record", "No record of this licence code was found." },
            { "CommonRg_register_exceeded_pc_count", "The licence code is used on too many computers." },
            { "CommonRg_register_exceeded_pc_device", "The licence code is used with too many devices." },
        };

        /// <summary>
        /// Stays null until Init or InitLanguageResource has run.
        /// </summary>
        public static CultureInfo CurrentCulture { get; private set; }
        /// <summary>
        /// Starts as an empty ProductInfo, so ConvertHelper can build key names before
        /// InitProductInfo; empty parts are dropped there.
        /// </summary>
        public static ProductInfo ProductInfo { get; private set; } = new ProductInfo();
        /// <summary>
        /// True only when the culture's two-letter code is "ar".
        /// </summary>
        public static bool IsArabel { get; private set; }
        public static bool IsShowDeviceLimit { get; set; } = true;
        /// <summary>
        /// Typed object although SetLogonBanner only accepts a Border.
        /// </summary>
        public static object LogonBanner { get; private set; }
        public static Button LogonHeader { get; private set; }
        public static Button NoLogonHeader { get; private set; }
        public static Style RegisterButtonStyle { get; private set; }
        public static Style BuyButtonStyle { get; private set; }
        public static Style BorderButtonStyle { get; private set; }
        public static Brush FocusBorderBrush { get; private set; }
        public static Brush LinkBrush { get; private set; }
        public static Brush ErrorBrush { get; private set; }
        public static FontFamily FontFamily { get; private set; }
        public static string ErrorImagePath { get; private set; }
        public static string SuccessImagePath { get; private set; }
        public static string SmallErrorImagePath { get; private set; }
        public static string IconPath { get; private set; }

        /// <summary>
        /// The web site of the account server (the buy page lives there too).
        /// </summary>
        public static string BaseUrl
        {
            // Read on every access, so it follows AccountDomain if that changes.
            get { return NewRegisterBuyHelper.AccountDomain; }
        }

        public static void Init()
        {
            // A culture already chosen by InitLanguageResource is kept, so calling Init afterwards
            // does not reset it to the UI culture.
            if (CurrentCulture == null)
            {
                CurrentCulture = CultureInfo.CurrentUICulture;
            }
        }

        /// <summary>
        /// Needs Init or InitLanguageResource first; before that CurrentCulture is null and this
        /// throws.
        /// </summary>
        public static string GetCurrentCultureName()
        {
            return CurrentCulture.Name;
        }

        internal static string GetText(string key)
        {
            string text;
            // Falls back to the key itself when the key is unknown or its text is still null. For
            // example, "ComRg_Text_OK" before any language load returns "ComRg_Text_OK".
            // "CommonRg_WelcomeUse" returns its English default.
            return texts.TryGetValue(key, out text) && text != null ? text : key;
        }

        /// <summary>
        /// ConvertHelper derives the storage path and AES key from Brand and Product. Changing them
        /// after data was saved points later reads at another place and key.
        /// </summary>
        public static void InitProductInfo(ProductInfo productInfo)
        {
            ProductInfo = productInfo;
        }

        /// <summary>
        /// Sets the log sink and the test flag together. The test flag lifts LogHelper's one-minute
        /// repeat suppression for exceptions and enables WriteTime.
        /// </summary>
        public static void InitLogger(ILogBase log, bool isLogTest)
        {
            LogHelper.InitLogger(log);
            LogHelper.IsLogTest = isLogTest;
        }

        /// <summary>
        /// Sets the language and takes the texts from the application's resources (the host loads
        /// them per language); a text the host lacks is put there from this library.
        /// </summary>
        public static void InitLanguageResource(CultureInfo culture)
        {
            CurrentCulture = culture;
            // The flag is recomputed on every call, so switching away from Arabic clears it.
            IsArabel = culture.TwoLetterISOLanguageName == "ar";
            // Without a WPF application the culture still changes, but the texts keep their
            // current values.
            if (Application.Current != null)
            {
                // The keys are copied to a list first, because the loop writes back into the
                // dictionary and a live enumeration would throw.
                foreach (var key in texts.Keys.ToList())
                {
                    var hostText = Application.Current.TryFindResource(key) as string;
                    if (hostText != null)
                    {
                        // A host text overrides the library default.
                        texts[key] = hostText;
                    }
                    else if (texts[key] != null)
                    {
                        // A default the host lacks is pushed into the application's resources, so
                        // XAML lookups by the same key find it. A null ComRg_* text the host lacks
                        // stays null, and GetText then returns the key.
                        Application.Current.Resources[key] = texts[key];
                    }
                }
            }
        }

        /// <summary>
        /// Plain setters with no checks; ViewHelper.SetBoolValue, for one, treats a null ErrorBrush
        /// as no error colour.
        /// </summary>
        public static void SetLogonBanner(Border banner) { LogonBanner = banner; }
        public static void SetLogonHeader(Button header) { LogonHeader = header; }
        public static void SetNoLogonHeader(Button header) { NoLogonHeader = header; }
        public static void SetRegisterButtonStyle(Style style) { RegisterButtonStyle = style; }
        public static void SetBuyButtonStyle(Style style) { BuyButtonStyle = style; }
        public static void SetBorderButtonStyle(Style style) { BorderButtonStyle = style; }
        public static void SetFocusBorderBrush(Brush brush) { FocusBorderBrush = brush; }
        public static void SetLinkBrush(Brush brush) { LinkBrush = brush; }
        public static void SetErrorBrush(Brush brush) { ErrorBrush = brush; }
        public static void SetFontFamily(FontFamily fontFamily) { FontFamily = fontFamily; }
        public static void SetErrorImagePath(string path) { ErrorImagePath = path; }
        public static void SetSuccessImagePath(string path) { SuccessImagePath = path; }
        public static void SetSmallErrorImagePath(string path) { SmallErrorImagePath = path; }
        public static void SetIconPath(string path) { IconPath = path; }
    }
}
