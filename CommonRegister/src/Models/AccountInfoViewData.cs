/*
 * Holds the data shown for an account's products and orders. AccountInfoViewModel fills
 * PermissionsData and OrdersData from server replies and sets the two busy flags around each
 * request. Every setter stores the value and then calls OnPropertyChanged with the property's name
 * so bound views refresh.
 */
namespace CommonRegister.Models
{
    class AccountInfoViewData : ViewDataBase
    {
        private CommonRegister.Models.HttpJsons.ProductPermission[] _permissionsData;
        public CommonRegister.Models.HttpJsons.ProductPermission[] PermissionsData
        {
            get { return _permissionsData; }
            set
            {
                _permissionsData = value;
                OnPropertyChanged("PermissionsData");
            }
        }
        private CommonRegister.Models.HttpJsons.ProductOrderInfo[] _ordersData;
        public CommonRegister.Models.HttpJsons.ProductOrderInfo[] OrdersData
        {
            get { return _ordersData; }
            set
            {
                _ordersData = value;
                OnPropertyChanged("OrdersData");
            }
        }

        /// <summary>
        /// True while an orders request is in flight; GetAccountOrders returns at once while it is
        /// set.
        /// </summary>
        private bool _isGettingOrders;
        public bool IsGettingOrders
        {
            get { return _isGettingOrders; }
            set
            {
                _isGettingOrders = value;
                OnPropertyChanged("IsGettingOrders");
            }
        }

        /// <summary>
        /// Same role as IsGettingOrders, for GetAccountPermissions.
        /// </summary>
        private bool _isGettingPermission;
        public bool IsGettingPermission
        {
            get { return _isGettingPermission; }
            set
            {
                _isGettingPermission = value;
                OnPropertyChanged("IsGettingPermission");
            }
        }


    }
}
