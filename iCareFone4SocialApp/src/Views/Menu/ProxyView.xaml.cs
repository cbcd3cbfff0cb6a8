/*
 * Dialog content for choosing whether to use a proxy, testing an IP and port, and applying them.
 * Both buttons check the input in CheckAndRunViewModel and then hand the work to ProxyViewModel.
 * The outcome arrives later in OnViewShowResult. That method uses the ip, port and isApply fields
 * set before the call to decide whether to save Settings.InStance.Proxy, which message to show and
 * whether to close.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ICareFone.ViewModel;
using ICareFone.ViewModel.Enums;
using iCareFone4SocialApp.Helpers;

namespace iCareFone4SocialApp.Views.Menu
{
    /// <summary>
    /// ProxyView.xaml 的交互逻辑
    /// </summary>
    public partial class ProxyView : ViewsBase
    {
        /// <summary>
        /// Only the Apply path writes these fields; Test leaves them unchanged. A test result is
        /// therefore judged against the last applied values. For example, testing before any Apply
        /// leaves ip null, so no valid or invalid message appears.
        /// </summary>
        private string ip, port;
        private bool isApply;
        private ICareFone.ViewModel.ViewModels.Apps.ProxyViewModel<ICareFone.ViewModel.ViewDataModels.ViewDataBase> proxyVm = new ICareFone.ViewModel.ViewModels.Apps.ProxyViewModel<ICareFone.ViewModel.ViewDataModels.ViewDataBase>();
        public ProxyView()
        {
            InitializeComponent();
        }

        protected override void OnViewLoad()
        {
            base.OnViewLoad();
            try
            {
                // No proxy is the default, and a saved non-blank IP switches to the use option.
                // The locals below shadow the ip and port fields, which stay unset.
                radNo.IsChecked = true;
                string ip;
                string port;
                Settings.InStance.GetIPPort(out ip, out port);
                txtip.Text = ip;
                txtPort.Text = port;
                if (!string.IsNullOrWhiteSpace(ip))
                {
                    radUse.IsChecked = true;
                }
                this.DataContext = proxyVm.ViewData;
            }
            catch { }
        }

        private void TSButton_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// A blank IP or port blocks the action only when the use option is checked. With it
        /// unchecked, the action runs whatever the text boxes hold.
        /// </summary>
        private void CheckAndRunViewModel(Action act)
        {
            // 如果要设置代理,IP与端口为必填信息
            if (true == radUse.IsChecked)
            {
                if (string.IsNullOrWhiteSpace(txtip.Text) || string.IsNullOrWhiteSpace(txtPort.Text))
                {
                    AppViewHelper.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("please_enter_proxy_IP_and_port"));
                    return;
                }
            }

            CheckDeviceRunViewModel(() =>
            {
                act();
            }, true);
        }

        private void TbTest_Click(object sender, RoutedEventArgs e)
        {
            CheckAndRunViewModel(() =>
            {
                isApply = false;
                proxyVm.TestProxy(txtip.Text, txtPort.Text);
            });
        }

        private void TbApply_Click(object sender, RoutedEventArgs e)
        {
            CheckAndRunViewModel(() =>
            {
                if (true == radUse.IsChecked)
                {
                    ip = txtip.Text.Trim();
                    port = txtPort.Text.Trim();
                }
                else
                {
                    // Choosing no proxy and applying it successfully saves the value ":", since
                    // both parts are empty.
                    ip = "";
                    port = "";
                }
                isApply = true;
                proxyVm.SetProxy(ip, port, EnumOperateType_Transfer.SetProxy);
            });
        }

        protected override void OnViewShowResult(int iresult, TS.Foundation.Data.RunInfo arg2)
        {
            base.OnViewShowResult(iresult, arg2);
            // 代理设置成功后,回写设置;关闭对话框
            if (iresult == 0)
            {
                if (isApply)
                {
                    Settings.InStance.Proxy = ip + ":" + port;
                    Settings.SaveSettings();
                }

                // Success or failure messages appear only when an IP is set, so a cleared proxy
                // closes silently on success.
                if (!string.IsNullOrWhiteSpace(ip))
                {
                    AppViewHelper.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("valid_proxy"));
                }
                if (isApply)
                {
                    CloseParentWindow();
                }
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(ip))
                {
                    AppViewHelper.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("invalid_proxy"));
                }
            }
        }

        private void Txtip_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex("[0-9.]");
            // The pattern is not anchored, so a text fragment passes if it contains at least one
            // digit or dot anywhere.
            e.Handled = !re.IsMatch(e.Text);
        }

        private void TxtPort_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex("[0-9]");
            e.Handled = !re.IsMatch(e.Text);
        }

        private void TbCancel_Click(object sender, RoutedEventArgs e)
        {
            CloseParentWindow();
        }

        private void RadUse_Checked(object sender, RoutedEventArgs e)
        {
            // The loopback address is filled in only when the IP box is blank, so a loaded or
            // typed IP is kept.
            if (string.IsNullOrWhiteSpace(txtip.Text))
            {
                txtip.Text = "127.0.0.1";
            }
        }
    }
}
