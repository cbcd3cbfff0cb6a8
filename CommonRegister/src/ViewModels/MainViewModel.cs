/*
 * Singleton view model for the register window. RegisterCommand runs Register, which passes the
 * bound Email and Code to the native wrapper. A rejected code only sets RegisterErrorInfo. An
 * accepted one sets RgState, picks the image in InitImages, reloads the licence texts in
 * GetRegisterInfo and reports success with RegisterInfo through CommonUrlAction. The shown texts
 * notify through OnPropertyChanged, while Email, Code, AutoRgState and CurrentLanguage are plain
 * properties.
 */
using CommonRegister.Converters;
using CommonRegister.Helpers;
using CommonRegister.HelpersInternal;
using CommonRegister.Models;
using System.Globalization;

namespace CommonRegister.ViewModels
{
    /// <summary>
    /// State of the old register window (MainWin) over the native licence: what it shows, the
    /// stored licence, and the e-mail and code the user types to register.
    /// </summary>
    public class MainViewModel : BaseModel
    {
        /// <summary>
        /// The constructor is private, so this shared instance is the only one.
        /// </summary>
        public static MainViewModel Instance { get; } = new MainViewModel();

        private MainViewModel()
        {
            // The command parameter is ignored; Register reads the bound Email and Code instead.
            RegisterCommand = new VMCommand(o => Register());
        }

        private RegisterState _rgState;
        public RegisterState RgState
        {
            get { return _rgState; }
            set { _rgState = value; OnPropertyChanged(); }
        }

        public AutoCheckRgState AutoRgState { get; set; }

        private string _registerErrorInfo;
        public string RegisterErrorInfo
        {
            get { return _registerErrorInfo; }
            set { _registerErrorInfo = value; OnPropertyChanged(); }
        }

        private string _welcomeString;
        public string WelcomeString
        {
            get { return _welcomeString; }
            set { _welcomeString = value; OnPropertyChanged(); }
        }

        private string _stateImage;
        public string StateImage
        {
            get { return _stateImage; }
            set { _stateImage = value; OnPropertyChanged(); }
        }

        public CultureInfo CurrentLanguage { get; set; } = CultureInfo.CurrentUICulture;

        public RegisterInfoModel RegisterInfo { get; } = new RegisterInfoModel();

        public string Email { get; set; }

        public string Code { get; set; }

        public System.Windows.Input.ICommand RegisterCommand { get; }

        public void InitImages()
        {
            // Any state other than RegisterSuccess shows the error image, so this must run after
            // RgState is set.
            StateImage = RgState == RegisterState.RegisterSuccess ? ResourceDictionaryHelper.SuccessImagePath : ResourceDictionaryHelper.ErrorImagePath;
        }

        /// <summary>
        /// Reads the stored licence from the native library.
        /// </summary>
        public void GetRegisterInfo()
        {
            var wrapper = DllWrapper.Weblog.__nabaa111dbbab812e2ffa3ab7.Instance();
            RegisterInfo.RegisterEmail = wrapper.GetRegEmail();
            RegisterInfo.RegisterVersion = wrapper.GetRegCode();
            // The wrapper's expiry value is formatted by ExpiredTimeConverter with no target type,
            // parameter or culture, then turned into text with ToString.
            RegisterInfo.RegisterExpDate = new ExpiredTimeConverter().Convert(wrapper.GetExpiresTime(), null, null, null).ToString();
            int limit = wrapper.GetLicenceInfo().DeviceLimit;
            // A limit of 0 means unlimited devices. Otherwise the resource text gets the used
            // count as {0} and the limit as {1}, so 2 used of 5 fills in 2 and 5.
            RegisterInfo.RegisterDeviceLimitInfo = limit == 0 ? ViewHelper.GetResource("ComRg_Text_Unlimited_Device_s_")
                : string.Format(ViewHelper.GetResource("ComRg_Text__0_Device_s_Total_1_Device_s_"), wrapper.GetUsedDeviceCount(), limit);
        }

        /// <summary>
        /// Registers the typed e-mail and code with the native library; on success the window shows
        /// the licence and the background check starts.
        /// </summary>
        private void Register()
        {
            var wrapper = DllWrapper.Weblog.__nabaa111dbbab812e2ffa3ab7.Instance();
            // On a false result, RgState, the image and the shown licence stay as they were; only
            // the error text changes.
            if (!wrapper.Register(Email, Code))
            {
                RegisterErrorInfo = ViewHelper.GetResource("CommonRg_InvaliedCode");
                return;
            }
            // The order matters: InitImages reads RgState, and the notification goes out after
            // GetRegisterInfo, so RegisterInfo already holds the new licence.
            RgState = RegisterState.RegisterSuccess;
            InitImages();
            GetRegisterInfo();
            CommonUrlAction.OnRegisterStateChanged(DllWrapper.Register.RegisterResult.Succeed, RegisterInfo);
        }
    }
}
