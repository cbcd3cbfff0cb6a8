/*
 * Dialog content guiding the user to unlock and trust an iOS device, which closes itself once the
 * device reports both. Two paths feed CheckState: device state-change notifications from the base
 * view, and a timer started on load that polls DeviceHelper. Unloading detaches the timer handler.
 */
using TS.Foundation.Data.Device;
using ICareFone.ViewModel.Helpers;
using iCareFone4SocialApp.Helpers;
using System.Windows;
using System.Timers;

namespace iCareFone4SocialApp.Views.Dialogs.PhoneTransfer
{
    /// <summary>
    /// CltiOSTrustView.xaml 的交互逻辑
    /// </summary>
    public partial class CltiOSTrustView : IOSViewBase
    {

        public CltiOSTrustView(string deviceid)
            : base(deviceid)
        {
            InitializeComponent();
            // The interval is in milliseconds, so the trust check polls every 2 seconds.
            _timer.Interval = 2000;
        }
        
        Timer _timer=new Timer();
        /// <summary>
        /// Raised on a thread-pool thread; the device context is fetched only after the helper
        /// reports unlocked and trusted, and CheckState tests the same conditions on it.
        /// </summary>
        void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (DeviceHelper.IsIOSUnlockAndTrusted(CurrentDeviceID))
            {
                IDeviceContext iosdeviceContext = DeviceHelper.GetIOSDeviceContext(this.CurrentDeviceID);
                CheckState(iosdeviceContext);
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
            _timer.Elapsed -= _timer_Elapsed;
        }
        protected override void OnViewUpdateUI()
        {
            // The device name is coloured before it is inserted into the localized title.
            var name = AppViewHelper.GetColorText(DeviceHelper.GetDeviceName(CurrentDeviceID), "#06CFC8");
            tsbbTitle.BBCode = string.Format(AppViewHelper.GetAppResourceStr("please_follow_the_steps_below_to_trust"), name);
        }

        protected override void OnViewDeviceStateChanged(IDeviceContextBase deviceContextBase)
        {
            var iosdeviceContext = deviceContextBase as IDeviceContext;
            if (iosdeviceContext != null)
            {
                CheckState(iosdeviceContext);
            }
        }

        private void CheckState(IDeviceContext deviceContext)
        {
            if (!deviceContext.IsLocked && deviceContext.IsTrust)
            {
                CloseParentWindow();
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            CBSHelper.JumpUserDefineLink("4uKeyProductHome");
        }
    }
}
