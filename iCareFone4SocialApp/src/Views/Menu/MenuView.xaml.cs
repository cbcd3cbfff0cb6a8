/*
 * Drives the main menu and the buy-full-version button. On load it builds the language submenu,
 * subscribes handlers to the CommonUrlAction events, syncs the buy button with the registration
 * state and starts an automatic update check. Registration changes that arrive through those
 * events or through a language switch either go through SetRegisterState or set btnBuyFull
 * directly on the UI thread. The buy and register paths save a buy source with
 * LicenseAttributionCache and report it through GAHelper. The register-success handler reads that
 * saved source back, reports it and clears it. Menu clicks open dialogs or links, run the update
 * check, export zipped logs, or prompt for a restart after a failed service start.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

using ICareFone.ViewModel.Enums;
using CommonRegister.Helpers;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.Views.Dialogs;
using TS.Common.Helper;
using CL = TS.ControlLib;
using TS.ControlLib.Dialogs;
using TS.ControlLib.Controls;
using CommonRegister.ViewModels;
using DllWrapper.Register;
using TSCommon;
using UpdateCom.Helpers;
using LogHelper = TS.Common.Helper.LogHelper;
using ICareFone.ViewModel;
using TS.ControlLib.Helpers;
using TS.Foundation.Data;
using log4net;
using TS.Common;
using System.Windows.Threading;
using ICareFone.ViewModel.Helpers;
using System.Management;
using TS.ControlLib.Enums;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels.Apps;
using ICareFone.ViewModel.ViewModels;
using CommonRegister.Enums;
using TS.ControlLib.Helpers;
using QRCoder;
using System.Windows.Interop;
using iCareFone4SocialApp.Helpers;

namespace iCareFone4SocialApp.Views.Menu
{
    /// <summary>
    /// MenuView.xaml 的交互逻辑
    /// </summary>
    public partial class MenuView : ViewsBase
    {
        public MenuView()
        {
            InitializeComponent();
            // Setup waits for Loaded so the named menu items and XAML resources are available. WPF
            // can raise Loaded more than once when an element re-enters the visual tree.
            Loaded += new RoutedEventHandler(MenuView_Loaded);
        }

        protected override void OnViewUpdateUI()
        {
            base.OnViewUpdateUI();

            // When CONST.IsLINETransferApp is set, the proxy entry is collapsed, so ProxyView
            // cannot be opened from this menu.
            if (CONST.IsLINETransferApp)
            {
                this.menu_Proxy.Visibility = Visibility.Collapsed;
            }
        }

        void MenuView_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // If any step in this block throws, the catch below skips every later step,
                // including making the update, language and about items visible.
                LoadSubMenuItems();

                // Each handler is removed before it is added, so a repeated Loaded leaves one
                // subscription per event. Without the removal, every reload would add another call
                // to each handler.
                CommonUrlAction.BuyProductAction -= CommonUrlAction_BuyProductAction;
                CommonUrlAction.CustomerCenterAction -= CommonUrlAction_ContactUsAction;
                CommonUrlAction.SupportAction -= CommonUrlAction_SupportAction;
                CommonUrlAction.ThanksRegisterAction -= CommonUrlAction_RegisterSuccessNaviWebUrlAction;
                CommonUrlAction.RegisterQueryAction -= CommonUrlAction_SearchAction;
                CommonUrlAction.UnRegisterSuccessAction -= CommonUrlAction_UnRegisterSuccessAction;
                CommonUrlAction.RegisterStateChangedAction -= ComonUrlAction_RegisterStateChangedAction;

                CommonUrlAction.BuyProductAction += CommonUrlAction_BuyProductAction;
                CommonUrlAction.CustomerCenterAction += CommonUrlAction_ContactUsAction;
                CommonUrlAction.SupportAction += CommonUrlAction_SupportAction;
                CommonUrlAction.ThanksRegisterAction += CommonUrlAction_RegisterSuccessNaviWebUrlAction;
                CommonUrlAction.RegisterQueryAction += CommonUrlAction_SearchAction;
                CommonUrlAction.UnRegisterSuccessAction += CommonUrlAction_UnRegisterSuccessAction;
                CommonUrlAction.RegisterStateChangedAction += ComonUrlAction_RegisterStateChangedAction;

                // 初始化
                SetRegisterState();

                // AutoLogon runs after the first state sync, so the button starts from
                // ComRegisterHelper.IsRegisted as it stands at that moment.
                NewRegisterBuyHelper.AutoLogon();

                var language = AppViewHelper.GetLanguageInfo();

                // The update check is logged with the same language and PID values that
                // Menu_Update_Click uses. That handler calls the menu variant of the check instead
                // of the automatic one.
                int pid = TSCommon.CommonHelperRef.Instance().GetPID();
                LogHelper.WriteLog(String.Format("CheckUpdate languageType={0},pid={1}", language, pid));
                UpdaterHelper.CheckUpdateWithAutoCheck(language, pid, Application.Current.MainWindow);

                menu_Update.Visibility = Visibility.Visible;
                menu_Lanuage.Visibility = Visibility.Visible;
                menu_About.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                LogHelper.WriteExceptionLog("MenuView_Loaded Exception:", ex);
            }
        }

        /// <summary>
        /// Reads ComRegisterHelper.IsRegisted once and uses that value for both the button and the
        /// status report, so the two cannot disagree within one call. The visibility change goes
        /// through DispatcherHelper.OnUIThread because event handlers also call this method.
        /// </summary>
        void SetRegisterState()
        {
            GAHelper.SetGAPara(false);
            bool isregsiter = ComRegisterHelper.IsRegisted;
            DispatcherHelper.OnUIThread(
                () =>
                {
                    // When registered, the buy button is collapsed; when unregistered, it is
                    // shown.
                    btnBuyFull.Visibility = isregsiter ? Visibility.Collapsed : Visibility.Visible;
                });

            // 上报注册状态, 安装日志
            UninstallerHelper.UpdateUserRegistryStatus(isregsiter ? 3 : 2);
        }

        /// <summary>
        /// Only shows the buy button. It does not call SetRegisterState, so no status goes to
        /// UninstallerHelper here.
        /// </summary>
        void CommonUrlAction_UnRegisterSuccessAction()
        {
            DispatcherHelper.OnUIThread(
                () =>
                {
                    btnBuyFull.Visibility = Visibility.Visible;
                });
        }

        private void ComonUrlAction_RegisterStateChangedAction(DllWrapper.Register.RegisterResult result, RegisterInfoModel info)
        {
            SetRegisterState();
        }

        /// <summary>
        /// Any result other than RegisterResult.Success shows the buy button, whatever kind of
        /// failure it is.
        /// </summary>
        void CheckRegisterValidEvent(object sender, RegisterResult state)
        {
            GAHelper.SetGAPara(false);
            if (state == RegisterResult.Success)
            {
                DispatcherHelper.OnUIThread(
                    () =>
                    {
                        btnBuyFull.Visibility = Visibility.Collapsed;
                    });
                
            }
            else
            {
                DispatcherHelper.OnUIThread(
                    () =>
                    {
                        btnBuyFull.Visibility = Visibility.Visible;
                    });
            }
        }

        void LoadSubMenuItems()
        {
            // Entries are ordered by their Flag value, not by their order in LanguageInfos.
            var sourceItems = AppViewHelper.LanguageService.LanguageInfos.OrderBy((x) => { return x.Flag; });

            var culture = AppViewHelper.LanguageService.CurrentCultureInfo;
            foreach (var info in sourceItems)
            {
                // Each entry is built inside its own try, so one language whose setup throws is
                // skipped and the rest are still added. FindResource throws if the style key is
                // missing.
                try
                {
                    MenuItem mi = new MenuItem();
                    AttachedHelper.SetPadding(mi, new Thickness(10, 6, 0, 6));
                    mi.Style = (Style)FindResource("Style.Menu.Lanuage.Normal");
                    mi.Header = info.Header;
                    // The LanguageInfo is kept in Tag so Mi_lanuage_Click can pass it to
                    // ChangeLanguage.
                    mi.Tag = info;
                    mi.Click += new RoutedEventHandler(Mi_lanuage_Click);
                    mi.IsCheckable = true;
                    // Only the entry whose Info equals the current culture starts checked. If none
                    // match, no entry is checked.
                    mi.IsChecked = (info.Info == culture);

                    this.menu_Lanuage.Items.Add(mi);
                }
                catch { }
            }
        }

        void CommonUrlAction_SearchAction()
        {
            CBSHelper.JumpUserDefineLink("SearchRegisterCode");
        }

        /// <summary>
        /// The buy source saved earlier by BtnBuyFull_Click or CommonUrlAction_BuyProductAction is
        /// put into the report and then cleared, so it is cited by at most one success report.
        /// </summary>
        void CommonUrlAction_RegisterSuccessNaviWebUrlAction()
        {
            // 上报注册成功, 安装日志
            UninstallerHelper.UpdateUserRegistryStatus(ComRegisterHelper.IsRegisted ? 3 : 2);

            DispatcherHelper.OnUIThread(
                () => 
                {
                    btnBuyFull.Visibility = Visibility.Collapsed;

                    // 报GA事件 BP109002(参考怒放项目)
                    var main = MainWindow.CurrentMain;
                    var content = main?.cp.Content as ViewsBase;
                    // When no main window or view is present, or the home page is showing, the
                    // report carries DataTypeNone. Otherwise it uses the app returned by
                    // SocialAppsHelper.
                    var app = content == null || content is HomePageView ? EnumCoreFuncNameType.DataTypeNone : SocialAppsHelper.GetAppCoreFuncName();

                    var  dictGaPara= new Dictionary<string, string>
                      {
                        { "Label1", LicenseAttributionCache.GetLastBuySource() } ,
                      };


                    GAHelper.CoreFuncReportAsyn(EnumCategoryType.RegisterSuccess, app, EnumActionType.RegisterSuccess, dictGaPara);

                    LicenseAttributionCache.ClearLastBuySource();
                });

            CBSHelper.JumpLink(ProductLinkType.RegisterSuccess);
        }

        void CommonUrlAction_ContactUsAction()
        {
            CBSHelper.JumpLink(ProductLinkType.ContactUs);
        }

        void CommonUrlAction_SupportAction()
        {
            CBSHelper.JumpLink(ProductLinkType.Support);
        }

        /// <summary>
        /// Every buy request opens the purchase page and reports BP108002. The extra report and the
        /// saved source happen only for Register requests whose source is Reg_Navbar_Title or
        /// Reg_Pre.
        /// </summary>
        void CommonUrlAction_BuyProductAction(EnumBuyType buyType)
        {
            // 跳转GA
            JumplinkBuyPage();

            // 报GA事件 BP109002(参考怒放项目)
            var source = AppViewHelper.RegisterBuySource;
            if (buyType == EnumBuyType.Register)
            {
                if (source == "Reg_Navbar_Title" || source == "Reg_Pre")
                {
                    // Reg_Navbar_Title is always reported with no app. Reg_Pre is reported only
                    // when SocialAppsHelper returns an app. For example, Reg_Pre with DataTypeNone
                    // falls through without saving or reporting anything.
                    var app = source == "Reg_Navbar_Title" ? EnumCoreFuncNameType.DataTypeNone : SocialAppsHelper.GetAppCoreFuncName();
                    if (source == "Reg_Navbar_Title" || app != EnumCoreFuncNameType.DataTypeNone)
                    {
                        var dictGaPara = new Dictionary<string, string>
                        {
                            { "Label1", "Register" } ,
                            { "Label2", source },
                        };

                        LicenseAttributionCache.SaveLastBuySource(source);
                        GAHelper.CoreFuncReportAsyn(EnumCategoryType.Register, app, EnumActionType.Purchaseregistrationcode, dictGaPara);
                    }
                }
            }

            GAHelper.ReportGA(GAHelper.BP108002);
        }

        /// <summary>
        /// Because items are checkable, WPF toggles the clicked item on its own. The loop then sets
        /// every item so that only the clicked one ends up checked, even when the click had just
        /// unchecked it.
        /// </summary>
        private void Mi_lanuage_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mi;
            if ((mi = sender as MenuItem) != null)
            {
                AppViewHelper.LanguageService.ChangeLanguage(mi.Tag as LanguageInfo, true);
                foreach (var item in this.menu_Lanuage.Items)
                {
                    MenuItem mi_tem;
                    if ((mi_tem = item as MenuItem) != null)
                    {
                        mi_tem.IsChecked = (mi_tem == mi);
                    }
                }
                // SetRegisterState runs again after the language change, which also sends the
                // registry status again.
                SetRegisterState();
            }
        }

        private void Menu_Feedback_Click(object sender, RoutedEventArgs e)
        {
            FeedbackView f = new FeedbackView();
            WinDialog.ShowDialog(f, 570, "", true, ResizeMode.NoResize);
        }

        private void Menu_About_Click(object sender, RoutedEventArgs e)
        {
            AboutView f = new AboutView();
            WinDialog.ShowDialog(f, 620, "", true, ResizeMode.NoResize);
        }

        private void Menu_Guide_Click(object sender, RoutedEventArgs e)
        {
            CBSHelper.JumpLink(ProductLinkType.Guide);
        }

        private void Menu_Support_Click(object sender, RoutedEventArgs e)
        {
            CBSHelper.JumpLink(ProductLinkType.Support);
        }


        private void Menu_Discord_Click(object sender, RoutedEventArgs e)
        {
            GAHelper.ReportGAAsyn("Moremodules", "ClickJoinDiscord");
            TS.Common.Helper.WebSiteHelper.OpenWebSite("https://community.example/invite");
        }

        private void Menu_Openlog_Click(object sender, RoutedEventArgs e)
        {
            // The item stays disabled during the export so repeated clicks cannot start
            // overlapping exports. The finally block re-enables it on the UI thread even when the
            // export fails.
            menu_Openlog.IsEnabled = false;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // Log files are copied from logs into logs\logFile, and that folder is
                    // compressed. The zip is then expected directly in logs, selected in Explorer,
                    // and the temporary folder is deleted.
                    string logFileName_root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs");
                    string logFileName = Path.Combine(logFileName_root, "logFile");
                    LogFileHelper.CopyLogFile(logFileName_root, logFileName);

                    // The archive name is stamped with local time down to the second.
                    string outcname = "iCarefone_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".zip";

                    LogFileHelper.Compress(outcname, logFileName);


                    string zPath = Path.Combine(logFileName_root, outcname);
                    // Explorer opens only if the zip is at zPath; the cleanup below runs either
                    // way.
                    if (File.Exists(zPath))
                    {
                        Process.Start("explorer", "/select,\"" + zPath + "\"");
                    }

                    // If logFile is missing at this point, Directory.Delete throws and the catch
                    // skips the cleanup of old zips.
                    Directory.Delete(logFileName, true);

                    string Searchext = "*.zip";
                    DirectoryInfo TheFolder = new DirectoryInfo(logFileName_root);
                    // Every other zip in the logs folder is deleted, so only the export just made
                    // remains.
                    foreach (FileInfo file in TheFolder.GetFiles(Searchext))
                    {
                        if (file.FullName != zPath)
                        {
                            File.Delete(file.FullName);
                            Console.WriteLine(file.FullName + " is delete");
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error($"Menu_Openlog_Click:{ex}");
                }
                finally
                {
                    DispatcherHelper.OnUIThread(() => { menu_Openlog.IsEnabled = true; });
                }

            });
        }

        private void Menu_Update_Click(object sender, RoutedEventArgs e)
        {
            var language = AppViewHelper.GetLanguageInfo();

            int pid = TSCommon.CommonHelperRef.Instance().GetPID();
            LogHelper.WriteLog(String.Format("CheckUpdate languageType={0},pid={1}", language, pid));
            UpdaterHelper.CheckUpdateWithMenu(language, pid, Application.Current.MainWindow);
        }

        private void MenuItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void BtnBuyFull_Click(object sender, RoutedEventArgs e)
        {
            JumplinkBuyPage();

            // menu_Buy and the navbar button share this handler, and the sender picks the label. A
            // click on menu_Buy gives Dir_NavMenu_Buy; any other sender gives Dir_Navbar_Buy. The
            // label is saved so a later register-success report can cite it.
            var gaPost = sender == menu_Buy ? "Dir_NavMenu_Buy" : "Dir_Navbar_Buy";
            Dictionary<string, string> dictGaPara = new Dictionary<string, string>
            {
                { "Label1", "Derict" } ,
                { "Label2", gaPost },
            };

            LicenseAttributionCache.SaveLastBuySource(gaPost);
            GAHelper.CoreFuncReportAsyn(EnumCategoryType.Register, EnumCoreFuncNameType.DataTypeNone, EnumActionType.Purchaseregistrationcode, dictGaPara);

            GAHelper.ReportGA(GAHelper.BP108001);
        }

        private void JumplinkBuyPage()
        {
            CBSHelper.JumpLink(ProductLinkType.BuyFullVersion);
        }

        private void Menu_Proxy_Click(object sender, RoutedEventArgs e)
        {
            string title = AppViewHelper.GetAppResourceStr("proxy_settings");

            ProxyView f = new ProxyView();
            WinDialog.ShowDialog(f, 560, title, true, ResizeMode.NoResize);
        }

        protected override void OnViewProcessEnded(EnumOperateType_Transfer arg1, RunInfo arg2)
        {
            base.OnViewProcessEnded(arg1, arg2);
            // 打开jarvis服务报错
            var result = arg2.Code;
            // Only a StartJarvisService operation that ends with code 100029 shows the restart
            // prompt. All other results get only the base handling.
            if (arg1 == EnumOperateType_Transfer.StartJarvisService && result == 100029)
            {
                // 弹窗提示重启
                string message = AppViewHelper.GetAppResourceStr("not_start_components");
                string message2 = AppViewHelper.GetColorText(AppViewHelper.GetAppResourceStr("suggest_restarting_your_computer"), "#FF841B");
                var ret = TSMessageBox.ShowTwoButtonMessageBox(message, AppViewHelper.GetAppResourceStr("restart_now"), AppViewHelper.GetAppResourceStr("cancel_button"), EnumMessageImage.Error, "", message2);
                if (ret == EnumMessageButton.OK)
                {
                    try
                    {
                        // Confirming asks Windows to restart through shutdown /r. If the process
                        // cannot be started, the error is ignored.
                        Process.Start("shutdown", "/r");    // 直接重启
                    }
                    catch { }
                }
            }
        }

        private void Btn_Register_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Registered users get no enter-page report and a null source.
            var isRegisted = NewRegisterBuyHelper.IsRegisted;
            if (!isRegisted)
            {
                var dictGaPara = new Dictionary<string, string>
                    {
                        { "Label1", "Register" } ,
                        { "Label2", "Reg_Navbar_Title" },
                    };

                // 报GA事件 BP102005
                GAHelper.CoreFuncReportAsyn(EnumCategoryType.Register, EnumCoreFuncNameType.DataTypeNone, EnumActionType.EnterRegisterPage, dictGaPara);
            }

            // 设置来源
            AppViewHelper.RegisterBuySource = isRegisted ? null : "Reg_Navbar_Title";
            // The source stays set only while ShowRegister runs, and
            // CommonUrlAction_BuyProductAction reads it. The finally block clears it even if
            // ShowRegister throws, so a later buy request cannot see a stale Reg_Navbar_Title.
            try
            {
                NewRegisterBuyHelper.ShowRegister();
            }
            finally
            {
                AppViewHelper.RegisterBuySource = null;
            }
        }
    }
}
