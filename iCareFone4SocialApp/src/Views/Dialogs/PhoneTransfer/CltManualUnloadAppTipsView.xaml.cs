/*
 * Dialog content asking the user to uninstall the connect app from the device themselves. The
 * uninstall button records true in WinState and cancel records false; each then closes the hosting
 * window so the caller can read the choice.
 */
using System.Windows;
using ICareFone.ViewModel.Helpers;
using iCareFone4SocialApp.Helpers;

namespace iCareFone4SocialApp.Views.Dialogs.PhoneTransfer
{
    /// <summary>
    /// CltManualUnloadAppTipsView.xaml 的交互逻辑
    /// </summary>
    public partial class CltManualUnloadAppTipsView : AndroidViewBase
    {
        public CltManualUnloadAppTipsView(string deviceid)
            : base(deviceid)
        {
            InitializeComponent();
            this.Deviceid = deviceid;
        }

        public string Deviceid { get; set; }
        public bool WinState { get; set; }
        protected override void OnViewUpdateUI()
        {
            tsbbTitle.BBCode = string.Format(AppViewHelper.GetAppResourceStr("please_uninstall_the_connect_app"), DeviceHelper.GetDeviceName(CurrentDeviceID));
        }

        private void Tb_Unload_Click(object sender, RoutedEventArgs e)
        {
            WinState = true;
            CloseParentWindow();
        }

        private void Tb_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Only the cancel path reports an event, tagged as a connection failure with the
            // self-uninstall label, before it records false.
            GAHelper.ReportGAAsyn("AndroidConnect", "AndroidConnect_Fail", "SelfUninstall");
            WinState = false;
            CloseParentWindow();
        }
    }
}
