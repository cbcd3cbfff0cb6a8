/*
 * Dialog content telling the user to install the helper app by hand; it installs nothing itself.
 * Each button only records the choice in WinState, true for the install button and false for
 * cancel, then closes the hosting window so the caller can read it.
 */
using System.Windows;
using ICareFone.ViewModel.Helpers;
using iCareFone4SocialApp.Helpers;

namespace iCareFone4SocialApp.Views.Dialogs.PhoneTransfer
{
    /// <summary>
    /// CltManualInstallAppTipsView.xaml 的交互逻辑
    /// </summary>
    public partial class CltManualInstallAppTipsView : AndroidViewBase
    {
        public CltManualInstallAppTipsView(string deviceid)
            : base(deviceid)
        {
            InitializeComponent();
            this.Deviceid = deviceid;
        }

        public string Deviceid { get; set; }
        public bool WinState { get; set; }
        protected override void OnViewUpdateUI()
        {
            // BBCode lets the localized text carry markup around the inserted device name.
            tsbbTitle.BBCode = string.Format(AppViewHelper.GetAppResourceStr("please_manually_install_the_auxiliary_app"), DeviceHelper.GetDeviceName(CurrentDeviceID));
        }

        private void Tb_Install_Click(object sender, RoutedEventArgs e)
        {
            WinState = true;
            CloseParentWindow();
        }

        private void Tb_Cancel_Click(object sender, RoutedEventArgs e)
        {
            WinState = false;
            CloseParentWindow();
        }
    }
}
