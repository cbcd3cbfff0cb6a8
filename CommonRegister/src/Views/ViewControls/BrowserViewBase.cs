/*
 * Base class for browser views. It remembers the last opened URL so refresh can reload it, and it
 * marshals script calls onto the UI thread before passing them to a virtual hook for subclasses.
 * The buy and support clicks call the shared URL actions, then the optional callbacks set by the
 * owner. The base OpenUrl and BrowserInvokeScript do nothing, so subclasses must override them to
 * load pages and run scripts.
 */
using CommonRegister.Enums;
using CommonRegister.Helpers;
using System;
using System.Windows;
using System.Windows.Input;

namespace CommonRegister.Views.ViewControls
{
    public class BrowserViewBase : ViewControlBase
    {
        public Action ActionGABuy
        {
            get;
            set;
        }

        public Action ActionGASupport
        {
            get;
            set;
        }

        /// <summary>
        /// Set by OpenUrl overrides and passed back to OpenUrl on refresh.
        /// </summary>
        protected string _url;

        protected override void OnViewLoad()
        {
            base.OnViewLoad();
            //不显示窗口管理器的关闭按钮
            ParentWindow.ShowCloseWindow = false;
        }

        public virtual void OpenUrl(string url)
        {
        }

        public void InvokeScript(string scriptName, params object[] param)
        {
            // Dispatcher.Invoke is synchronous, so the caller waits until the script call finishes
            // on the UI thread.
            this.Dispatcher.Invoke(() => {
                BrowserInvokeScript(scriptName, param);
            });
        }

        protected virtual void BrowserInvokeScript(string scriptName, params object[] param)
        {
        }

        protected void ButtonRefresh_Click(object sender, RoutedEventArgs e)
        {
            OpenUrl(_url);
        }

        protected void TextBlock_Buy_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CommonUrlAction.OnOfficalBuyProduct(EnumBuyType.WebBrowser);
            // The callback runs after the purchase action; if it is null, only the purchase
            // happens.
            ActionGABuy?.Invoke();
        }

        protected void TextBlock_Support_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CommonUrlAction.OnSupport();
            ActionGASupport?.Invoke();
        }
    }
}
