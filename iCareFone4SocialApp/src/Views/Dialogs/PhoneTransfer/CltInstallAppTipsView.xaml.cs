/*
 * Dialog content asking the user to install a helper app on a connected Android device, and
 * reporting the choice through WinState. Install disables the content, runs the installation off
 * the UI thread, stores its boolean result and closes the hosting window. Cancel stores false and
 * closes it, so the caller reads WinState after the window closes.
 */
using System;
using System.Windows;
using ICareFone.ViewModel.Helpers;
using iCareFone4SocialApp.Helpers;
using System.Threading.Tasks;

namespace iCareFone4SocialApp.Views.Dialogs.PhoneTransfer
{
    /// <summary>
    /// CltInstallAppTipsView.xaml 的交互逻辑
    /// </summary>
    public partial class CltInstallAppTipsView : AndroidViewBase
    {
        public CltInstallAppTipsView(string deviceid)
            : base(deviceid)
        {
            InitializeComponent();
            this.Deviceid = deviceid;
        }

        public string Deviceid { get; set; }
        public bool WinState { get; set; }
        protected override void OnViewUpdateUI()
        {
            tsbbTitle.Text = string.Format(AppViewHelper.GetAppResourceStr("install_the_auxiliary_app"), DeviceHelper.GetDeviceName(CurrentDeviceID));
        }

        private void Tb_Install_Click(object sender, RoutedEventArgs e)
        {
            InstallAsync();
        }

        private async Task InstallAsync()
        {
            // Disabled first so that a second click cannot start another install while the
            // background task runs.
            spContent.IsEnabled=false;
            var serialnum = DeviceHelper.GetAndroidSerialNum(Deviceid);
            var b = await Task.Run(() => AndroidDeviceViewHelper.InstallConnectApp(serialnum, Deviceid));
            WinState = b;
            spContent.IsEnabled = true;
            CloseParentWindow();
        }

        private void Tb_Cancel_Click(object sender, RoutedEventArgs e)
        {
            WinState = false;
            CloseParentWindow();
        }
    }
}
