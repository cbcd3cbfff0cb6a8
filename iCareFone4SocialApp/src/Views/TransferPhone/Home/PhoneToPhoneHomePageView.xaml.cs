/*
 * Shows the transfer home page, where the user picks a transfer direction. Both direction buttons
 * share one click handler that decides the direction from the sender's Name. It writes that
 * direction to the static S_TransferType, which later transfer views read for their checks and
 * analytics, and then switches to device selection. A separate border click reports an event and
 * opens a configured link.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using ICareFone.ViewModel.Helpers;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.Helpers.TransferHelper;
using TS.ControlLib.Helpers;

namespace iCareFone4SocialApp.Views.TransferPhone.Home
{
    /// <summary>
    /// 转移主页面
    /// </summary>
    public partial class PhoneToPhoneHomePageView :  ViewsBase
    {
        #region Ctor
        public PhoneToPhoneHomePageView()
        {
            InitializeComponent();
        }
        #endregion




        #region Protected Method
        /// <summary> 
        /// 载入页面
        /// </summary>
        protected override void OnViewLoad()
        {
            base.OnViewLoad();
            // The main window title is cleared each time this page loads.
            MainWindow.CurrentMain.ChangeTitle("");
        }
        #endregion



        #region 按钮点击
        private void BtnWhatsApp_Click(object sender, RoutedEventArgs e)
        {
            var currentsSocialAppName = SocialAppsHelper.GetAppName();
            // The language service switches to the current social app before any navigation
            // happens.
            AppViewHelper.LanguageService.ChangeSocialApp(currentsSocialAppName);
            // If the name matches neither button, S_TransferType keeps its earlier value and
            // navigation still goes ahead.
            var name= (sender as FrameworkElement).Name;
            if (name == nameof(btn_AndroidPhoneToiPhone))
            {
                GAHelper.ReportGAAsyn("Home", "Home_AdroidToiOS", "");
                TransferViewHelperBase.S_TransferType = ICareFone.ViewModel.Enums.TransferType.AndroidToiPhone;
            }
            else if (name == nameof(btn_iPhoneToAndroidPhone))
            {
                GAHelper.ReportGAAsyn("Home", "Home_iOSToAdroid", "");
                TransferViewHelperBase.S_TransferType = ICareFone.ViewModel.Enums.TransferType.iPhoneToAndroid;
            }
            // Called after S_TransferType is set, so the views that follow see the chosen
            // direction.
            MainWindow.CurrentMain.ChangeToPhoneToPhoneSelectDeviceView();

        }
      

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            GAHelper.ReportGAAsyn("Flow", "Flow_TransferClick", "");
            CBSHelper.JumpUserDefineLink("WhatsAppTransferProductHome");
        }
        #endregion
    }
}
