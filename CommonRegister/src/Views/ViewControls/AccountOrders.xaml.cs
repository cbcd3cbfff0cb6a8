/*
 * Shows the signed-in account's orders in the items control ic, with the shared
 * AccountInfoViewModel's view data as the data context. Refresh on the no-data control asks the
 * view model for orders using the user's token. When the base class reports a finished GetOrders
 * operation through OnViewProcessEnded, the control re-enables the no-data control, rebinds the
 * list from OrdersData and reports success or failure through OnGACollect.
 */
using CommonRegister.Enums;
using CommonRegister.Helpers;
using CommonRegister.Models;
using CommonRegister.Models.HttpJsons;
using CommonRegister.ViewModels.NewRegister;

namespace CommonRegister.Views.ViewControls
{
    /// <summary>
    /// AccountOrders.xaml 的交互逻辑
    /// </summary>
    public partial class AccountOrders : ViewControlBase
    {
        /// <summary>
        /// Read from NewRegisterBuyHelper once, when the control is constructed, and used for both
        /// the data context and the refresh request.
        /// </summary>
        private AccountInfoViewModel vm = NewRegisterBuyHelper.AccountInfoViewModel;

        public AccountOrders()
        {
            InitializeComponent();
            this.DataContext = vm.ViewData;
            ctlNoData.ActionRefresh = Refresh;
        }

        /// <summary>
        /// The load-time event is reported even when no user is signed in; in that case no request
        /// is sent.
        /// </summary>
        private void Refresh()
        {
            CommonUrlAction.OnGACollect("PageOfOrders", "OrdersInfoLoadTime");

            if (NewRegisterBuyHelper.UserInfo != null)
            {
                var token = NewRegisterBuyHelper.UserInfo.token;

                //异步查询账户订单
                CommonUrlAction.OnGACollect("PageOfOrders", "RequestServerForOrders");
                vm.GetAccountOrders(token);
            }
        }

        internal override void OnViewProcessEnded(EnumCommonRegisterOperateType operatetype, ViewDataBase viewData)
        {
            base.OnViewProcessEnded(operatetype, viewData);

            if (operatetype == EnumCommonRegisterOperateType.GetOrders)
            {
                // Enabled again for both outcomes, so refresh stays usable after a failed load.
                ctlNoData.IsEnabled = true;

                // The list is rebound before the result is checked, so a failed load still shows
                // whatever OrdersData holds at that point.
                LoadData();

                if (viewData.ResultType == EnumResultType.OK)
                {
                    //页面上服务器请求加载账户的订单信息，服务器请求加载成功
                    CommonUrlAction.OnGACollect("PageOfOrders", "ResultOfInfoLoadForOrders", "InfoLoadSuc");
                }
                else
                {
                    //加载失败
                    CommonUrlAction.OnGACollect("PageOfOrders", "ResultOfInfoLoadForOrders", "InfoLoadFailed");
                }
            }
        }

        private void LoadData()
        {
            ProductOrderInfo[] orders = NewRegisterBuyHelper.AccountInfoViewModel.ViewData.OrdersData;
            // A null array and a zero-length array are treated alike: both clear ItemsSource.
            if (orders == null || orders.Length == 0)
            {
                ic.ItemsSource = null;
            }
            else
            {
                ic.ItemsSource = orders;
            }
        }
    }
}
