/*
 * Keeps an unlock-and-trust prompt open for one iOS device until the device reports that it is
 * both unlocked and trusted, and then closes the hosting window. Two paths lead to the same
 * CheckState test: device state-change notifications arriving in OnViewDeviceStateChanged, and a
 * one-second timer that starts on load and polls DeviceHelper. The prompt text puts the coloured
 * device name into a localized template.
 */
using ICareFone.ViewModel.Helpers;
using iCareFone4SocialApp.Helpers;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using TS.Foundation.Data.Device;

namespace iCareFone4SocialApp.Views.Dialogs
{
    public partial class CtlIOSUnlock : IOSViewBase
    {
        private Timer _timer = new Timer();
        public CtlIOSUnlock(string deviceid) : base(deviceid)
        {
            InitializeComponent();
            // System.Timers intervals are in milliseconds, so the poll runs once per second, but
            // only after OnViewLoad starts the timer.
            _timer.Interval = 1000;
        }
        private void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // A context is fetched only when the helper already reports the device as unlocked and
            // trusted; CheckState then tests the same two flags on that context before closing.
            if (DeviceHelper.IsIOSUnlockAndTrusted(CurrentDeviceID))
            {
                IDeviceContext deviceContext = DeviceHelper.GetIOSDeviceContext(CurrentDeviceID);
                CheckState(deviceContext);
            }
        }
        protected override void OnViewLoad()
        {
            base.OnViewLoad();
            _timer.Elapsed += _timer_Elapsed;
            _timer.Start();
        }
        protected override void OnviewUnloaded()
        {
            base.OnviewUnloaded();
            // Detaching the handler stops later ticks from reaching CheckState after the view
            // unloads.
            _timer.Elapsed -= _timer_Elapsed;
        }
        protected override void OnViewUpdateUI()
        {
            base.OnViewUpdateUI();
            // The device name is wrapped in colour markup and substituted for placeholder {0} of
            // the localized template.
            string screenName = AppViewHelper.GetColorText(DeviceHelper.GetDeviceName(CurrentDeviceID), "#06CFC8");
            unlockTrust.BBCode = string.Format(AppViewHelper.GetAppResourceStr("unlock_and_trust"), screenName);
        }
        protected override void OnViewDeviceStateChanged(IDeviceContextBase deviceContextBase)
        {
            // Only a full IDeviceContext carries IsLocked and IsTrust; other context kinds are
            // ignored.
            if (deviceContextBase is IDeviceContext deviceContext)
            {
                CheckState(deviceContext);
            }
        }

        /// <summary>
        /// 检查状态 当设备解锁并且设备为信任状态时，关闭当前界面
        /// </summary>
        /// <param name="deviceContext"></param>
        private void CheckState(IDeviceContext deviceContext)
        {
            // Both conditions are required, so a device that is unlocked but not trusted keeps the
            // dialog open.
            if (!deviceContext.IsLocked && deviceContext.IsTrust)
            {
                CloseParentWindow();
            }
        }

        private void TSButton_Click(object sender, RoutedEventArgs e)
        {
        }
        private void IosRepairTool_Click(object sender, RoutedEventArgs e)
        {
            CBSHelper.JumpUserDefineLink("4UKey");
        }
    }
}
