/*
 * Drives the logon dialog: it shows the banner, records usage events through
 * CommonUrlAction.OnGACollect, and passes the entered email and code to the shared LogonViewModel.
 * The bindings come from that model's ViewData. Results come back asynchronously through the base
 * class broadcast into OnViewShowResult, which re-enables the view disabled on submit and then
 * either reveals the success panel or flags the failing text box.
 */
using CommonRegister.Enums;
using CommonRegister.Helpers;
using CommonRegister.HelpersInternal;
using CommonRegister.Models;
using CommonRegister.ViewModels.NewRegister;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
namespace CommonRegister.Views.ViewControls
{
    /// <summary>
    /// LogonView.xaml 的交互逻辑
    /// </summary>
    public partial class LogonView : ViewControlBase
    {
        /// <summary>
        /// Read once from NewRegisterBuyHelper when the view is constructed; the DataContext and
        /// the LogonOnByEmail call both use this captured instance.
        /// </summary>
        LogonViewModel vm = NewRegisterBuyHelper.LogonViewModel;

        public LogonView()
        {
            InitializeComponent();
            this.DataContext = vm.ViewData;
        }

        protected override void OnViewLoad()
        {
            base.OnViewLoad();
            // Publishes the hosting window as the current registration window and shows its close
            // button; ResultValue is reset to UnknownError every time the view loads.
            NewRegisterBuyHelper.CurrentRegisterWin = this.ParentWindow;
            this.ParentWindow.ShowCloseWindow = true;
            vm.ViewData.ResultValue = (int)EnumResultType.UnknownError;
            contentPrensent.Content = ResourceDictionaryHelper.LogonBanner;

            CommonUrlAction.OnGACollect("LoginDialog", "OpenLoginDialog");
        }

        protected override void OnviewUnloaded()
        {
            base.OnviewUnloaded();
            CommonUrlAction.OnGACollect("LoginDialog", "CloseLoginDialog");
        }

        private void Contactus_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CommonUrlAction.OnContactUs();

           CommonUrlAction.OnGACollect("LoginDialog", "Remark", "ContactUs");
        }

        private void ClickToCheck_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CommonUrlAction.OnRegisterQuery();
            CommonUrlAction.OnGACollect("LoginDialog", "Remark", "RegCodeCheck");
        }

        private void Btn_buy_Click(object sender, RoutedEventArgs e)
        {
            CommonUrlAction.OnOfficalBuyProduct(EnumBuyType.Logon);
            CommonUrlAction.OnGACollect("LoginDialog", "BuynowClicks");
        }

        private void Btn_register_Click(object sender, RoutedEventArgs e)
        {
            // Disables the whole view and resets the boolean value on both text boxes while the
            // request runs; OnViewShowResult re-enables the view and sets the value back to true
            // only on the box matching the reported error.
            this.IsEnabled = false;
            txtEmail.SetBoolValue(false);
            txtCode.SetBoolValue(false);

            CommonUrlAction.OnGACollect("LoginDialog", "LoginClicks");

            var vertifyCode = txtCode.Text.Trim();
            // A code matching neither the old nor the new format sends no RegCodeType event, but
            // the logon request is still sent.
            if (LogonViewModel.IsOldVertifyCode(vertifyCode))
            {
                CommonUrlAction.OnGACollect("LoginDialog", "RegCodeType", "OldRegCode");
            }
            else if (LogonViewModel.IsNewVertifyCode(vertifyCode))
            {
                CommonUrlAction.OnGACollect("LoginDialog", "RegCodeType", "NewRegCode");
            }

            CommonUrlAction.OnGACollect("LoginCheck", "NumOfRequestServer", "NumOfLoginDialog");
            vm.LogonOnByEmail(txtEmail.Text.Trim(), vertifyCode);
        }

        internal override void OnViewShowResult(EnumResultType iresult, ViewDataBase operateResultInfo)
        {
            base.OnViewShowResult(iresult, operateResultInfo);
            // Every result re-enables the view; results other than Success, EmailError and
            // VertifyCodeError change nothing else, so the user can submit again.
            this.IsEnabled = true;
            if (iresult == EnumResultType.Success)
            {
                panelSuccess.Visibility = Visibility.Visible;
                panelSuccess.DataContext = NewRegisterBuyHelper.LogonViewModel.ViewData;
                CommonUrlAction.OnGACollect("LoginDialog", "OpenLoginSucPage");
            }
            else if (iresult == EnumResultType.EmailError)
            {
                txtEmail.Focus();
                txtEmail.SetBoolValue(true);
            }
            else if (iresult == EnumResultType.VertifyCodeError)
            {
                txtCode.Focus();
                txtCode.SetBoolValue(true);
            }
        }

        private void Btn_registerOK_Click(object sender, RoutedEventArgs e)
        {
            this.CloseParentWindow();
        }
    }
}
