/*
 * Base for Android views bound to one device id, which is given through the constructor overload.
 * On load it closes the host window's Android debug and help dialogs; it reacts only to events for
 * its own device, closing the parent window on disconnect and re-checking the connect mode when
 * the state changes.
 */
namespace iCareFone4SocialApp.Views
{
    public class AndroidViewBase : ViewsBase
    {
        public AndroidViewBase() : base()
        {
        }

        public AndroidViewBase(string deviceid):this()
        {
            SetCurrentDeviceid(deviceid);
        }

        protected void OpenWebDebugGuide()
        {
            TS.Common.Helper.WebSiteHelper.OpenWebSite("");
        }

        protected override void OnViewLoad()
        {
            base.OnViewLoad();
            TS.ControlLib.Helpers.WindowsHelper.CloseDialogWindows(TS.ControlLib.Enums.EnumCloseOthers.CloseAndroidDebugAndHelpWindow, System.Windows.Window.GetWindow(this));
        }

        protected override void OnViewDeviceDisconnected(TS.Foundation.Data.Device.IDeviceContextBase deviceContext)
        {
            // Events with a null context or another device's id are ignored.
            if (deviceContext != null && deviceContext.DeviceID == _currentDeviceid)
            {
                CloseParentWindow();
            }
        }

        protected override void OnViewDeviceStateChanged(TS.Foundation.Data.Device.IDeviceContextBase deviceContext)
        {
            if (deviceContext != null && deviceContext.DeviceID == _currentDeviceid)
            {
                iCareFone4SocialApp.Helpers.AndroidDeviceViewHelper.CheckConnectMode(_currentDeviceid);
            }
        }
    }
}
