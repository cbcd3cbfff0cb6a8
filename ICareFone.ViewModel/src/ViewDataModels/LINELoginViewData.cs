namespace ICareFone.ViewModel.ViewDataModels
{
    /// <summary>
    /// View data of a LINE log-on by QR code: the code to show, then the PIN to type into LINE, then
    /// the account.
    /// </summary>
    public class LINELoginViewData : ViewDataBase
    {
        private string _qrCodeUrl;
        private string _qrAuthCode;

        public string QRCode_Url
        {
            get { return _qrCodeUrl; }
            set { _qrCodeUrl = value; OnPropertyChanged("QRCode_Url"); }
        }

        public string QRAuthCode
        {
            get { return _qrAuthCode; }
            set { _qrAuthCode = value; OnPropertyChanged("QRAuthCode"); }
        }

        /// <summary>
        /// The code of the last step (ResultValue), as the log-on page compares it.
        /// </summary>
        public new int ResultType
        {
            get { return ResultValue; }
        }

        public string LINEAccountMid { get; set; }

        public string LINEAccountName { get; set; }
    }
}
