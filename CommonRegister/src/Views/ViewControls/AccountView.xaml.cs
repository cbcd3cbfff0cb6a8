/*
 * Account center view with three tabs: account information, product permissions and orders. Each
 * time the view loads, it checks the account tab, hides the parent window's close button, binds
 * gdinfo to the logon view model's data and sends three requests with the user's token. Only the
 * GetAuth result is handled here: it hides the loading grid and reports the outcome. The orders
 * and permissions results are handled in the OnViewProcessEnded overrides of AccountOrders and
 * AccountPermissions. The tab handlers and buttons only report click events, switch to the logon
 * view or start a purchase.
 */
using CommonRegister.Enums;
using CommonRegister.Helpers;
using CommonRegister.Models;
using CommonRegister.ViewModels.NewRegister;
using CommonRegister.Views.ParentWindows;
using System.Windows;

namespace CommonRegister.Views.ViewControls
{
    /// <summary>
    /// AccountView.xaml 的交互逻辑
    /// </summary>
    public partial class AccountView : ViewControlBase
    {
        public AccountView()
        {
            InitializeComponent();

            // Set once in the constructor, unlike gdinfo, which is rebound on every load.
            this.txtProduct.DataContext = ResourceDictionaryHelper.ProductInfo;
        }

        /// <summary>
        /// Runs each time the view loads, so the requests and the open-account-center event repeat
        /// on every load.
        /// </summary>
        protected override void OnViewLoad()
        {
            base.OnViewLoad();

            radAccount.IsChecked = true;
            //不显示窗口管理器的关闭按钮
            ParentWindow.ShowCloseWindow = false;

            //设置授权信息绑定的数据源
            this.gdinfo.DataContext = NewRegisterBuyHelper.LogonViewModel.ViewData;

            //获取账户信息
            GetAccountInfos();

            //打开账户中心的GA采集
            CommonUrlAction.OnGACollect("AccountCenterDialog", "OpenAccountCenter");
        }

        protected override void OnviewUnloaded()
        {
            base.OnviewUnloaded();
            //关闭账户中心的GA采集
            CommonUrlAction.OnGACollect("AccountCenterDialog", "CloseAccountCenter");
        }

        /// <summary>
        /// 获取账户信息--授权信息、产品授权信息、订单信息
        /// </summary>
        internal void GetAccountInfos()
        {
            // Requires NewRegisterBuyHelper.UserInfo to be non-null. Unlike the Refresh methods of
            // AccountOrders and AccountPermissions, this method does not check it.
            var token = NewRegisterBuyHelper.UserInfo.token;

            var ainfoVm = NewRegisterBuyHelper.AccountInfoViewModel;

            //账户信息---获取用户存储的授权信息（包括账户授权信息及产品授权信息等）
            CommonUrlAction.OnGACollect("PageOfAccountInfo", "RequestServerForAccountInfo");
            // The three requests are started one after another, each preceded by its own request
            // event. The auth request goes through LogonViewModel; the other two go through
            // AccountInfoViewModel.
            NewRegisterBuyHelper.LogonViewModel.GetAuth(token);

            //订单信息---异步查询账户订单
            CommonUrlAction.OnGACollect("PageOfOrders", "RequestServerForOrders");
            ainfoVm.GetAccountOrders(token);

            //产品授权信息---异步查询账户产品授权信息
            CommonUrlAction.OnGACollect("PageOfProductPermission", "RequestServerForProductPermit");
            ainfoVm.GetAccountPermissions(token);
        }

        private void Button_ChangeAccount_Click(object sender, RoutedEventArgs e)
        {
            //更换账户按钮点击次数
            CommonUrlAction.OnGACollect("PageOfAccountInfo", "ChageAccountClicks");
            // Changing account switches to the logon view after the click is reported.
            NewRegisterBuyHelper.ShowLogonView();
        }

        private void Button_Buy_Click(object sender, RoutedEventArgs e)
        {
            //立即购买按钮点击次数，立即购买
            CommonUrlAction.OnGACollect("PageOfAccountInfo", "BuyAgainClicksOnAccountInfo");
            // EnumBuyType.AccountCenter tells the purchase action where it was started from.
            CommonUrlAction.OnOfficalBuyProduct(EnumBuyType.AccountCenter);
        }

        internal override void OnViewProcessEnded(EnumCommonRegisterOperateType operatetype, ViewDataBase viewData)
        {
            base.OnViewProcessEnded(operatetype, viewData);

            // Only GetAuth is handled here. The loading grid is hidden for both success and
            // failure before the outcome is reported.
            if (operatetype == EnumCommonRegisterOperateType.GetAuth)
            {
                this.gridLoading.Visibility = Visibility.Collapsed;

                if (viewData.ResultType == EnumResultType.OK)
                {
                    //页面上服务器请求加载账户信息，服务器请求加载成功
                    CommonUrlAction.OnGACollect("PageOfAccountInfo", "InfoLoadSuc");
                }
                else
                {
                    //加载失败
                    CommonUrlAction.OnGACollect("PageOfAccountInfo", "InfoLoadFailed");
                }
            }
        }

        /// <summary>
        /// The tab Checked handlers only report clicks; the tab content is bound in XAML.
        /// </summary>
        private void RadAccount_Checked(object sender, RoutedEventArgs e)
        {
            //查看账户中的注册信息点击次数
            CommonUrlAction.OnGACollect("PageOfAccountInfo", "RegInfoClicks");
        }

        private void RadPermite_Checked(object sender, RoutedEventArgs e)
        {
            //产品授权页面的标签栏被点击次数
            CommonUrlAction.OnGACollect("PageOfProductPermission", "ProductPermissionClicks");
        }

        private void RadOrder_Checked(object sender, RoutedEventArgs e)
        {
            //订单页面
            CommonUrlAction.OnGACollect("PageOfOrders", "OdersClicks");
        }
    }
}
