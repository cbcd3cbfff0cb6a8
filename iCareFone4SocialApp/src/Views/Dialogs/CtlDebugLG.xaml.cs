/*
 * Shows the LG-specific debug-mode instructions, with the device name coloured into the
 * enable_debug_mode text. One button returns to the general instructions in CtlDebugGeneral, and
 * the other opens the AndroidConnect link.
 */
using iCareFone4SocialApp.Helpers;
using ICareFone.ViewModel.Helpers;
using System.Windows;
using System.Windows.Controls;

namespace iCareFone4SocialApp.Views.Dialogs
{
    /// <summary>
    /// CtlDebugLG.xaml 的交互逻辑
    /// </summary>
    public partial class CtlDebugLG : AndroidViewBase
    {
        public CtlDebugLG(string deviceid)
            : base(deviceid)
        {
            InitializeComponent();
        }
        protected override void OnViewUpdateUI()
        {
            base.OnViewUpdateUI();
            var color = AppViewHelper.GetColorText(DeviceHelper.GetDeviceName(CurrentDeviceID), "#06CFC8");
            // The format string's first placeholder receives the device name wrapped in colour
            // #06CFC8.
            enableDebugMode.BBCode = string.Format(AppViewHelper.GetAppResourceStr("enable_debug_mode"), color);
        }
        private void TSButton_Click(object sender, RoutedEventArgs e)
        {
            WinDialog.ShowDialog(new CtlDebugGeneral(_currentDeviceid), 810, "", true, ResizeMode.NoResize);
        }

        private void TSButton_still_Click(object sender, RoutedEventArgs e)
        {
            CBSHelper.JumpUserDefineLink("AndroidConnect");
        }
    }
}
