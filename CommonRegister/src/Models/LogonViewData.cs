/*
 * Holds the log-on state for binding. UserInfo and each text property raise a change notification
 * under their own name when set, so bound views refresh. RegisterDeviceResult and IsGettingAuth
 * are plain properties and raise none.
 */
using CommonRegister.Models.HttpJsons;

namespace CommonRegister.Models
{
    /// <summary>
    /// The log-on state: the user (null = logged out) and the texts the account centre shows.
    /// </summary>
    class LogonViewData : ViewDataBase
    {
        private LogonResponseData _userInfo;
        public LogonResponseData UserInfo
        {
            get { return _userInfo; }
            set { _userInfo = value; OnPropertyChanged("UserInfo"); }
        }

        /// <summary>
        /// A plain auto-property: setting it raises no change notification, unlike UserInfo and the
        /// text properties.
        /// </summary>
        public int RegisterDeviceResult { get; set; }

        public bool IsGettingAuth { get; set; }

        private string _account;
        public string Account
        {
            get { return _account; }
            set { _account = value; OnPropertyChanged("Account"); }
        }

        private string _usedDeviceInfo;
        public string UsedDeviceInfo
        {
            get { return _usedDeviceInfo; }
            set { _usedDeviceInfo = value; OnPropertyChanged("UsedDeviceInfo"); }
        }

        private string _usedPCInfo;
        public string UsedPCInfo
        {
            get { return _usedPCInfo; }
            set { _usedPCInfo = value; OnPropertyChanged("UsedPCInfo"); }
        }

        private string _expireTime;
        public string ExpireTime
        {
            get { return _expireTime; }
            set { _expireTime = value; OnPropertyChanged("ExpireTime"); }
        }
    }
}
