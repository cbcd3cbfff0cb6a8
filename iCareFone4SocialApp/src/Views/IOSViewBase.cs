/*
 * Base view for screens tied to one iOS device. It can record a device ID when built, closes
 * iTunes and common dialog windows of its host window on load, and closes its parent window when
 * that device disconnects.
 */
using System.Windows;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels;
using TS.Foundation.Data.Device;

using TS.Common.Helper;

namespace iCareFone4SocialApp.Views
{
    public class IOSViewBase : ViewsBase
    {
        public IOSViewBase()
        {
        }

        public IOSViewBase(string deviceid)
        {
            SetCurrentDeviceid(deviceid);
        }

        protected override void OnViewLoad()
        {
            base.OnViewLoad();
            TS.ControlLib.Helpers.WindowsHelper.CloseDialogWindows(TS.ControlLib.Enums.EnumCloseOthers.ITunesAndCommonDialog, Window.GetWindow(this));
        }

        protected override void OnViewDeviceDisconnected(TS.Foundation.Data.Device.IDeviceContextBase deviceContext)
        {
            if (deviceContext != null)
            {
                var did = deviceContext.DeviceID;
                // Only the device this view was set up for closes the window; null contexts and
                // other devices are ignored.
                if (did == _currentDeviceid)
                {
                    CloseParentWindow();
                }
            }
        }
    }
}
