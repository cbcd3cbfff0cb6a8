/*
 * Shows Android debug-mode steps for Xiaomi and Redmi phones. Two radio buttons switch between a
 * Xiaomi picture and a Redmi picture, and the Xiaomi one is selected on each UI update. Other
 * buttons open the general debug dialog or follow a link.
 */
using ICareFone.ViewModel.Helpers;
using System.Windows;
using System.Windows.Controls;
using TS.Common.Helper;

namespace iCareFone4SocialApp.Views.Dialogs
{
    /// <summary>
    /// CtlDebugXiaomi.xaml 的交互逻辑
    /// </summary>
    public partial class CtlDebugXiaomi : AndroidViewBase
    {
        public CtlDebugXiaomi(string deviceid) : base(deviceid)
        {
            InitializeComponent();
        }

        protected override void OnViewUpdateUI()
        {
            base.OnViewUpdateUI();
            string deviceName = iCareFone4SocialApp.Helpers.AppViewHelper.GetColorText(DeviceHelper.GetDeviceName(CurrentDeviceID), "#06CFC8");
            this.enableDebugMode.BBCode = string.Format(iCareFone4SocialApp.Helpers.AppViewHelper.GetAppResourceStr("enable_debug_mode"), deviceName);
            // Checking the Xiaomi radio button raises RadioXiaomiButton_Checked, so every UI
            // update resets the view to the Xiaomi picture.
            this.xiaomiRdioBtn.IsChecked = true;
        }

        private void TSButton_Click(object sender, RoutedEventArgs e)
        {
            // Opens the general debug dialog for the same device at width 810, with resizing off.
            WinDialog.ShowDialog(new CtlDebugGeneral(this._currentDeviceid), 810, "", true, ResizeMode.NoResize);
        }

        private void TSButton_still_Click(object sender, RoutedEventArgs e)
        {
            iCareFone4SocialApp.Helpers.CBSHelper.JumpUserDefineLink("AndroidConnect");
        }

        #region xiaomi and redmi device

        /// <summary>
        /// The two handlers each show one picture and collapse the other, so only one picture is
        /// visible at a time.
        /// </summary>
        private void RadioXiaomiButton_Checked(object sender, RoutedEventArgs e)
        {
            this.xiaomiImg.Visibility = Visibility.Visible;
            this.redMiImg.Visibility = Visibility.Collapsed;
        }

        private void RadioRedmiButton_Checked(object sender, RoutedEventArgs e)
        {
            this.redMiImg.Visibility = Visibility.Visible;
            this.xiaomiImg.Visibility = Visibility.Collapsed;
        }
        #endregion
    }
}
