/*
 * Asks the user to authorize an Android device before continuing. The title names the device, and
 * the button starts authentication using that device's serial number.
 */
using ICareFone.ViewModel.Helpers;
using iCareFone4SocialApp.Helpers;
using System.Windows;
using System.Windows.Controls;

namespace iCareFone4SocialApp.Views.Dialogs
{
    /// <summary>
    /// CtlAdroidAuthor.xaml 的交互逻辑
    /// </summary>
    public partial class CtlAdroidAuthor : AndroidViewBase
    {
        public CtlAdroidAuthor(string deviceid) : base(deviceid)
        {
            InitializeComponent();
        }

        private void TSButton_Click(object sender, RoutedEventArgs e)
        {
            AppViewHelper.TSButtonClicked(sender as Button, () =>
            {
                _startupVM.ShowAuthenticate(DeviceHelper.GetAndroidSerialNum(_currentDeviceid));
            });
        }

        protected override void OnViewUpdateUI()
        {
            base.OnViewUpdateUI();
            // The coloured device name fills the placeholder of the localized format string, and
            // the result becomes the title's BBCode.
            string devicename = AppViewHelper.GetColorText(DeviceHelper.GetDeviceName(CurrentDeviceID), "#06CFC8");
            tsbbTitle.BBCode = string.Format(AppViewHelper.GetAppResourceStr("authorize_to_continue"), devicename);
        }
    }
}
