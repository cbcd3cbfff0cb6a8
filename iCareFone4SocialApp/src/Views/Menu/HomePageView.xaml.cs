/*
 * Home screen where the user picks a messaging app. Each app button's click passes its
 * RestoreAppType to the shared static OpenleftNavigationBar. That method stores the choice in
 * SocialAppsHelper, switches the language service to that app, picks Transfer or Backup as the
 * starting function and asks the main window to show the navigation view. Because the selection
 * lives in static SocialAppsHelper state, the navigation bar reads it only after this method has
 * set it. Analytics reports are sent afterwards, whether or not the switch succeeded.
 */
using ICareFone.ViewModel.Helpers;
using iCareFone4SocialApp.Helpers;
using System.Windows;
using System.Windows.Media.Imaging;
using ICareFone.ViewModel.Enums;
using System;
using TS.Common.Helper;
using System.Collections.Generic;
using TS.ControlLib.Helpers;
using TS.Foundation;

namespace iCareFone4SocialApp.Views.Menu
{
	public partial class HomePageView : ViewsBase
	{
		public HomePageView()
		{
			this.InitializeComponent();
						
            // Each button's Tag holds its icon as a BitmapImage loaded from a pack URI in the
            // iCareFone.View.Common assembly, created once per view instance.
            BtnWhatsApp.Tag =  new BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/AppTypeIcon/WhatsApp.png", UriKind.RelativeOrAbsolute));
                        BtnWhatsAppB.Tag =  new BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/AppTypeIcon/WhatsApp Copy.png", UriKind.RelativeOrAbsolute));
                        BtnLine.Tag =  new BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/AppTypeIcon/LINE.png", UriKind.RelativeOrAbsolute));
                        BtnGBWhatsApp.Tag =  new BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/AppTypeIcon/GBWhatsApp.png", UriKind.RelativeOrAbsolute));
                        BtnKik.Tag =  new BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/AppTypeIcon/Kik.png", UriKind.RelativeOrAbsolute));
                        BtnViber.Tag =  new BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/AppTypeIcon/Viber.png", UriKind.RelativeOrAbsolute));
                        BtnWeChat.Tag =  new BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/AppTypeIcon/WeChat.png", UriKind.RelativeOrAbsolute));
            
            // The LINE and WeChat buttons start collapsed even though their icons and click
            // handlers are set up.
            BtnLine.Visibility = Visibility.Collapsed;
            BtnWeChat.Visibility = Visibility.Collapsed;			
		}

        protected override void OnViewLoad()
        {
            base.OnViewLoad();
            // An empty title clears whatever title the previous view left on the main window.
            MainWindow.CurrentMain.ChangeTitle("");
            // The watermark source is assigned through DispatcherHelper.OnUIThread so the
            // assignment runs on the UI thread.
            DispatcherHelper.OnUIThread(() =>
            {

                ProductWatermark_img.Source = new BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/iCareFone 2.png"));
            });
        }

		private void BtnWhatsApp_Click(object sender, RoutedEventArgs e)
		{
            OpenleftNavigationBar(RestoreAppType.WhatsApp);
        }

        private void BtnWhatsAppB_Click(object sender, RoutedEventArgs e)
        {
            OpenleftNavigationBar(RestoreAppType.WhatsAppB);   
        }

        /// <summary>
        /// CurrentAppType is set first; the app name and the capability flags are then read from
        /// SocialAppsHelper without the type being passed in again.
        /// </summary>
        public static void OpenleftNavigationBar(RestoreAppType restore_type)
        {
            try
            {
                SocialAppsHelper.CurrentAppType = restore_type;
                string appName = SocialAppsHelper.GetAppName();
                AppViewHelper.LanguageService.ChangeSocialApp(appName);

                // Apps that support Android, and GBWhatsApp, open on Transfer, while all others
                // open on Backup. LeftNavigationBar.ChangeContent reads CurrentFunType on load to
                // choose its first page.
                if (SocialAppsHelper.IsSupportAndroid || SocialAppsHelper.IsGBWhatsApp)
                {
                    SocialAppsHelper.CurrentFunType = FunctionTypes.Transfer;
                }
                else
                {
                    SocialAppsHelper.CurrentFunType = FunctionTypes.Backup;
                }

                MainWindow.CurrentMain.ChangeToNavigationView();

            }
            catch (Exception ex)
            {
                // Failures are only logged, so the method still goes on to the analytics reports
                // below.
                LogHelper.WriteExceptionLog("OpenleftNavigationBar exception", ex);
            }
            // These reports run outside the try, so an exception thrown here propagates to the
            // click handler.
            GAHelper.ReportGA(GAHelper.BP103001, "");

            //core function report
            Dictionary<string, string> paras = new Dictionary<string, string>();
            // Label1 carries the selected app's flag for the core-function report.
            paras.Add("Label1", SocialAppsHelper.GetAppFlag());
            GAHelper.CoreFuncReportAsyn(ICareFone.ViewModel.Enums.EnumCategoryType.ClickFunction, ICareFone.ViewModel.Enums.EnumCoreFuncNameType.SelectAppType, EnumActionType.Click, paras, "");
        }

        private void BtnLine_Click(object sender, RoutedEventArgs e)
        {
            OpenleftNavigationBar(RestoreAppType.LINE);
        }

        private void BtnKik_Click(object sender, RoutedEventArgs e)
        {
            OpenleftNavigationBar(RestoreAppType.Kik);
        }

        private void BtnViber_Click(object sender, RoutedEventArgs e)
        {
            OpenleftNavigationBar(RestoreAppType.Viber);
        }

        private void BtnWeChat_Click(object sender, RoutedEventArgs e)
        {
            OpenleftNavigationBar(RestoreAppType.WeChat);
        }


        private void BtnGBWhatsApp_Click(object sender, RoutedEventArgs e)
        {
            OpenleftNavigationBar(RestoreAppType.GBWhatsApp);
        }

    }
}
