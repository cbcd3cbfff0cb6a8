/*
 * Hosts a WebBrowser control that shows a placeholder image while a page loads and switches to an
 * error image when loading fails. OpenUrl resets the panels and starts navigation, and
 * Browser_LoadCompleted then decides between showing the page and showing the error grid.
 */
using CommonRegister.Helpers;
using CommonRegister.ViewModels.NewRegister;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
namespace CommonRegister.Views.ViewControls
{
    /// <summary>
    /// WebBrowserView.xaml 的交互逻辑
    /// </summary>
    public partial class WebBrowserView : BrowserViewBase
    {


        /// <summary>
        /// The optional object is exposed to page scripts through ObjectForScripting; webHeight
        /// sets the grid height, which is 477 by default.
        /// </summary>
        public WebBrowserView(object objForScript = null, double webHeight=477d)
        {
            InitializeComponent();
            this.gridWeb.Height = webHeight;
            this.browser.ObjectForScripting = objForScript;
            this.browser.Navigated += Browser_Navigated;
            this.browser.LoadCompleted+= Browser_LoadCompleted;
        }
      

        public override void OpenUrl(string url)
        {
            _url = url;
            browser.Visibility = Visibility.Collapsed;
            gridNavigating.Visibility = Visibility.Visible;
            gridNavigateError.Visibility = Visibility.Collapsed;
            img.Source = new BitmapImage(new Uri("pack://application:,,,/CommonRegister;component/Resources/Images/navigating.png"));

            //因为包含UI组件的def是服务器上缓存的，所有每次打开都需要做不同的区分
            var separator = url != null && url.Contains("?") ? "&" : "?";
            // Appends the current time as HHmmss, joined with & when the URL already has a query:
            // a.htm?x=1 at 14:05:09 becomes a.htm?x=1&140509, and a.htm becomes a.htm?140509.
            browser.Navigate(new Uri(url + separator + DateTime.Now.ToString("HHmmss"), UriKind.RelativeOrAbsolute));
        }

        protected override void BrowserInvokeScript(string scriptName, object[] param)
        {
            this.browser.InvokeScript(scriptName, param);
        }

        private void Browser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            this.Dispatcher.Invoke(() => { 
            dynamic htmlDoc = browser.Document;
            // A missing document, or a title equal to either of the two fixed error-page titles,
            // is treated as a failed load.
            if (htmlDoc == null|| htmlDoc.nameProp== "无法访问此页" || htmlDoc.nameProp == "导航已取消")
            {
                browser.Visibility = Visibility.Collapsed;
                gridNavigating.Visibility = Visibility.Collapsed;
                gridNavigateError.Visibility = Visibility.Visible;
                img.Source = new BitmapImage(new Uri("pack://application:,,,/CommonRegister;component/Resources/Images/navigateError.png"));
            }
            else
            {
                browser.Visibility = Visibility.Visible;
            }
            });
        }

        private void Browser_Navigated(object sender, NavigationEventArgs e)
        {
        }
    }
}
