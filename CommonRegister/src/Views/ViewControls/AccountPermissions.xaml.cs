/*
 * Shows the signed-in account's product permissions in the items control ic and lets the user buy
 * a listed product again. Refresh on the no-data control requests the permissions with the user's
 * token. A finished GetPermissions operation, reported through OnViewProcessEnded, re-enables the
 * no-data control, rebinds the list from PermissionsData and reports the outcome through
 * OnGACollect. The buy-again button builds a purchase URL for the product in its row and opens it
 * in the browser.
 */
using CommonRegister.Enums;
using CommonRegister.Helpers;
using CommonRegister.HelpersInternal;
using CommonRegister.Models;
using CommonRegister.Models.HttpJsons;
using CommonRegister.ViewModels.NewRegister;
using System.Windows;
using System.Windows.Controls;

namespace CommonRegister.Views.ViewControls
{
    /// <summary>
    /// AccountPermissions.xaml 的交互逻辑
    /// </summary>
    public partial class AccountPermissions : ViewControlBase
    {
        private AccountInfoViewModel vm = NewRegisterBuyHelper.AccountInfoViewModel;

        public AccountPermissions()
        {
            InitializeComponent();
            this.DataContext = vm.ViewData;
            ctlNoData.ActionRefresh = Refresh;
        }

        private void Refresh()
        {
            CommonUrlAction.OnGACollect("PageOfProductPermission", "ProductPermitLoadTime");

            // Taken from NewRegisterBuyHelper on each call rather than from the vm field.
            var ainfoVm = NewRegisterBuyHelper.AccountInfoViewModel;
            if (NewRegisterBuyHelper.UserInfo != null)
            {
                var token = NewRegisterBuyHelper.UserInfo.token;

                //异步查询账户产品授权信息
                CommonUrlAction.OnGACollect("PageOfProductPermission", "RequestServerForProductPermit");
                // Only sent when UserInfo is non-null; otherwise just the load-time event is
                // reported.
                ainfoVm.GetAccountPermissions(token);
            }
        }

        internal override void OnViewProcessEnded(EnumCommonRegisterOperateType operatetype, ViewDataBase viewData)
        {
            base.OnViewProcessEnded(operatetype, viewData);

            if (operatetype == EnumCommonRegisterOperateType.GetPermissions)
            {
                // Enabled again whether the load succeeded or failed, so the user can retry.
                ctlNoData.IsEnabled = true;

                LoadData();

                if (viewData.ResultType == EnumResultType.OK)
                {
                    //页面上服务器请求加载账户产品授权信息，服务器请求加载成功
                    CommonUrlAction.OnGACollect("PageOfProductPermission", "ResultOfInfoLoadForProductPermit", "InfoLoadSuc");
                }
                else
                {
                    //加载失败
                    CommonUrlAction.OnGACollect("PageOfProductPermission", "ResultOfInfoLoadForProductPermit", "InfoLoadFailed");
                }
            }
        }

        private void LoadData()
        {
            ProductPermission[] permissions = vm.ViewData.PermissionsData;

            // Null or empty permissions clear ItemsSource and return before anything is bound.
            if (permissions == null || permissions.Length == 0)
            {
                ic.ItemsSource = null;
                return;
            }

            ic.ItemsSource = permissions;
        }

        /// <summary>
        /// Each row's button has that row's ProductPermission as its DataContext. If the cast gives
        /// null, nothing is reported or opened.
        /// </summary>
        private void Button_BuyAgain_Click(object sender, RoutedEventArgs e)
        {
            var prod = (sender as FrameworkElement).DataContext as ProductPermission;
            if (prod != null)
            {
                //再次购买按钮点击次数
                CommonUrlAction.OnGACollect("PageOfProductPermission", "BuyAgainClicksOnProductPerm");

                var url = HttpClientHelper.CombineUrl(ResourceDictionaryHelper.BaseUrl, "/v1/account/buy");
                // The query adds the product id and the current culture name. For pid 7, the URL
                // is the combined buy URL followed by ?pid=7&lang= and the culture name.
                url = $"{url}?pid={prod.pid}&lang={ResourceDictionaryHelper.GetCurrentCultureName()}";
                CommonUrlAction.OnOpenBrowser(url);
            }

        }
    }
}
