/*
 * Wires the shared register library into the app. Init sets the logger, the outside account
 * domain, the product info from register.json when present, and the language resources. It keeps
 * those resources in step with language changes and shares one HTTP helper with the URL actions
 * and the upgrade helper. The remaining methods supply the login banner and the header buttons for
 * the logged-in and logged-out states.
 */
using CommonRegister.Helpers;
using CommonRegister.Models;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TS.Base;
using TS.Common.Helper;

namespace iCareFone4SocialApp.Helpers
{
    class ComRegisterHelper
    {
        /// <summary>
        /// Only forwards NewRegisterBuyHelper's flag, so it reflects that library's current state
        /// on every read.
        /// </summary>
        public static bool IsRegisted
        {
            get
            {
                return NewRegisterBuyHelper.IsRegisted;
            }
        }
        public static void Init()
        {
            ComLog log = new ComLog();
            ResourceDictionaryHelper.InitLogger(log, false);
            SetAccountDomain();

            // Without register.json, ProductInfo is left as the library's default, which also
            // drives AppViewHelper's registry path.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "register.json");
            if(File.Exists(path))
            {
                ResourceDictionaryHelper.InitProductInfo(ObjSerializer.JsonFileToObject<ProductInfo>(path));
            }
            ResourceDictionaryHelper.InitLanguageResource(AppViewHelper.LanguageService.CurrentCultureInfo);
            // Keeps the register library's strings in sync with each later language switch.
            AppViewHelper.LanguageService.LanguageChangedEvent += LanguageService_LanguageChangedEvent;
            HttpRequestHelper helper = new HttpRequestHelper();
            CommonUrlAction.InitHttpRequest(helper);
            CommonUrlAction.GACollectAction += GAHelper.ReportGAAsyn;
            // The same HTTP helper instance and logger are reused for the upgrade checks.
            PCUpgradeHelper.Instance.Init(helper, log);
        }
        protected static void SetAccountDomain()
        {
            NewRegisterBuyHelper.AccountDomain= NewRegisterBuyHelper.OutsideDomain;
        }
        protected static void LanguageService_LanguageChangedEvent(object sender, EventArgs e)
        {
            ResourceDictionaryHelper.InitLanguageResource(AppViewHelper.LanguageService.CurrentCultureInfo);
        }

        /// <summary>
        /// Builds a centered, fill-cropped image on a transparent border and hands it to the
        /// register library as the login banner.
        /// </summary>
        public static void InitSideDiagram()
        {
            Image image = new Image();
            var sideDiagramSource= new BitmapImage(new Uri("/iCareFone.View.Common;component/Assets/Register/LoginSideDiagram.png", UriKind.Relative));
            image.Source = sideDiagramSource;
            image.Stretch= Stretch.UniformToFill;
            image.VerticalAlignment = System.Windows.VerticalAlignment.Center;

            ResourceDictionaryHelper.SetLogonBanner(new System.Windows.Controls.Border { Background=Brushes.Transparent, Child = image });
        }
        public static void SetLogonHeader()
        {
            // TryFindResource returns null instead of throwing, so a missing style is only logged
            // and no header is set; SetNoLogonHeader follows the same rule.
            Style logonStyle = (Style)Application.Current.TryFindResource("Button_UserIcon");            
            if(logonStyle!=null)
            {
                ResourceDictionaryHelper.SetLogonHeader(new Button { Style = logonStyle });
            }
            else
            {
                LogHelper.Error(string.Format("ResourceDictionaryHelper.SetLogonHeader Error:{0}", logonStyle));
            }
        }
        public static void SetNoLogonHeader()
        {
            Style noLogonStyle = (Style)Application.Current.TryFindResource("Button_NoRegister");
            if (noLogonStyle != null)
            {
                ResourceDictionaryHelper.SetNoLogonHeader(new Button { Style = noLogonStyle });
            }
            else
            {
                LogHelper.Error(string.Format("ResourceDictionaryHelper.SetNoLogonHeader Error:{0}", noLogonStyle));
            }
        }
    }
}
