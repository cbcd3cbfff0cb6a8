/*
 * Embeds a browser control in a view whose web area has a fixed height, 477 by default, and passes
 * the optional scripting object to the page. OpenUrl stores the URL, hides the browser host, shows
 * the navigating overlay, resets the browser and navigates. A successful load shows the host
 * again. A navigation error keeps the host hidden and swaps the overlay for the error grid and
 * image. Script calls reach the page through the loaded document's InvokeScript.
 */
using CommonRegister.Helpers;
using System;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Media.Imaging;

namespace CommonRegister.Views.ViewControls
{
    /// <summary>
    /// BrowserView.xaml 的交互逻辑
    /// </summary>
    public partial class BrowserView : BrowserViewBase
    {
        public BrowserView(object objForScript = null, double webHeight = 477)
        {
            InitializeComponent();

            this.gridWeb.Height = webHeight;

            this.browser.ObjectForScripting = objForScript;
            this.browser.NavigateError += Browser_NavigateError;
            this.browser.NavigateSuccess += Browser_NavigateSuccess;
        }

        /// <summary>
        /// The time suffix has second precision, so a URL ending in /buy opened at 14:05:09 becomes
        /// /buy?140509.
        /// </summary>
        public override void OpenUrl(string url)
        {
            // Stored so ButtonRefresh_Click in the base class can reload the same address.
            this._url = url;

            this.browserHost.Visibility = Visibility.Collapsed;
            this.gridNavigating.Visibility = Visibility.Visible;
            this.gridNavigateError.Visibility = Visibility.Collapsed;
            this.img.Source = new BitmapImage(new Uri($"pack://application:,,,/CommonRegister;component/Resources/Images/navigating.png"));

            // Resets the browser before each new navigation.
            this.browser.Reset();

            //这里加一个时间参数避免页面缓存
            this.browser.Url = new Uri(url + "?" + DateTime.Now.ToString("HHmmss"), UriKind.RelativeOrAbsolute);
        }

        protected override void BrowserInvokeScript(string scriptName, params object[] param)
        {
            browser.Document.InvokeScript(scriptName, param);
        }

        private void Browser_NavigateSuccess(object sender, Web.DocumentCompleteEventArgs e)
        {
            // Shows the host through the Dispatcher so the change is made on the UI thread.
            this.Dispatcher.Invoke(() => {
                this.browserHost.Visibility = Visibility.Visible;
            });
        }

        private void Browser_NavigateError(object sender, Web.WebBrowserNavigateErrorEventArgs e)
        {
            //隐藏browserHost，否则出现白色的方框
            this.browserHost.Visibility = Visibility.Collapsed;

            this.gridNavigating.Visibility = Visibility.Collapsed;
            this.gridNavigateError.Visibility = Visibility.Visible;
            this.img.Source = new BitmapImage(new Uri($"pack://application:,,,/CommonRegister;component/Resources/Images/navigateError.png"));
        }
    }
}
