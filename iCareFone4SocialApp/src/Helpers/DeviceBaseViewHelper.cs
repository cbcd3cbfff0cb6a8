/*
 * Shows a device disconnect prompt, checks whether a device connection is trusted, describes a
 * device's brand and system, and names the transfer direction between two devices. Methods given a
 * device id treat it as iOS when DeviceHelper returns an IDeviceContext for it, and otherwise hand
 * it to the Android helper. The prompt is built on the UI thread, closes every open WinDialog and
 * TSMessageBox first, and offers a link that opens the connection guide.
 */
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.Views.Dialogs;
using System.Windows;
using TS.ControlLib.Dialogs;
using TS.ControlLib.Enums;
using TS.ControlLib.Helpers;
using TS.Foundation.Data.Device;
using ICareFone.ViewModel.Helpers;

namespace iCareFone4SocialApp.Helpers
{
    public class DeviceBaseViewHelper
    {
        public static void ShowDisconnect(string deviceid, bool isAuto)
        {
            string deviceName = DeviceHelper.GetDeviceName(deviceid);
            // An automatic disconnect shows the device_disconnected text with an empty link
            // resource; otherwise the user is asked to connect the device and offered the
            // unrecognized-device link.
            if (isAuto)
                DeviceBaseViewHelper.ShowDisconnect(deviceName, "device_disconnected", "");
            else
                DeviceBaseViewHelper.ShowDisconnect(deviceName, "please_connect_device", "connected_but_unrecognized");
        }

        /// <summary>
        /// Show the disconnected device dialog
        /// </summary>
        public static void ShowDisconnect(string deviceName, string disconnectResource = "please_connect_device", string disconnectLinkResource = "connected_but_unrecognized")
        {
            DispatcherHelper.OnUIThread(() =>
            {
                WindowsHelper.CloseAllWindow<WinDialog>();
                WindowsHelper.CloseAllWindow<TSMessageBox>();

                //  提示
                string promptStr = AppViewHelper.GetAppResourceStr(disconnectResource);
                string okButton = AppViewHelper.GetAppResourceStr("ok_button");
                string contentLink = AppViewHelper.GetAppResourceStr(disconnectLinkResource);

                // The device name, colored by GetColorText, fills the placeholder in the prompt
                // text; the link resource text is passed twice, and clicking the link opens the
                // connection guide in a non-resizable WinDialog.
                TSMessageBox.ShowOneButtonMessageBox(
                    string.Format(promptStr, AppViewHelper.GetColorText(deviceName, "#06CFC8")),
                    okButton,
                    "",
                    "",
                    contentLink,
                    contentLink,
                    "",
                    () =>
                    {
                        //  连接手册弹框
                        WinDialog.ShowDialog(
                            new CtlGuidConnect(false),
                            736,
                            "",
                            true,
                            ResizeMode.NoResize);
                    },
                    EnumMessageImage.INFO);
            });
        }

        public static bool IsTrustConnected(string deviceid, bool isAuto)
        {
            int errorCode;
            return IsTrustConnected(deviceid, isAuto, out errorCode);
        }

        public static bool IsTrustConnected(string deviceid, bool isAuto, out int errorCode)
        {
            errorCode = 0;
            // A null or empty id counts as trusted and leaves errorCode at 0.
            if (string.IsNullOrEmpty(deviceid)) return true;
            // Only a context that is an IDeviceContext takes the iOS check; anything else,
            // including a null context, goes to the Android check.
            if (DeviceHelper.GetDeviceContext(deviceid) is IDeviceContext)
            {
                return IOSDeviceViewHelper.CheckConnectMode(deviceid, isAuto, out errorCode);
            }
            else
            {
                return AndroidDeviceViewHelper.CheckConnectMode(deviceid, isAuto, out errorCode);
            }
        }


        /// <summary>
        ///     Get device Brand and system
        /// </summary>
        /// <returns></returns>
        public static string GetDeviceBrandAndSystem(string deviceID)
        {
            // A null or empty id yields "Unknown" before any device lookup.
            if (string.IsNullOrEmpty(deviceID)) return "Unknown";
            if (DeviceHelper.GetDeviceContext(deviceID) is IDeviceContext)
            {
                return DeviceHelper.GetIOSDeviceBrandAndSystem(deviceID);
            }
            else
            {
                return DeviceHelper.GetAndroidDeviceBrandAndSystem(deviceID);
            }
        }

        public static string GetTransferDirection(IDeviceContextBase sourceDevice, IDeviceContextBase targetDevice)
        {
            if (sourceDevice == null || targetDevice == null)
                return "Unknown";

            if (sourceDevice.IsIOSDevice)
            {
                if (!targetDevice.IsIOSDevice)
                    return "I2A";
                else
                    return "I2I";
            }
            else
            {
                if (!targetDevice.IsIOSDevice)
                    return "A2A";
                else
                    return "A2I";
            }
        }
    }
}
