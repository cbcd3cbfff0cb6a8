/*
 * Checks an Android phone's connection state, shows the guidance dialog for that state, and
 * installs the companion app. The CheckConnectMode overloads look up the device context through
 * DeviceHelper. The full overload shows the disconnect view if no context exists. Otherwise it
 * hands a dialog choice, based on ConnectMode, to the UI thread, maps the mode to an error code,
 * and returns true only in running mode. ShowMTP and ShowOffline are two of those dialog branches,
 * and each dispatches its own UI work. The single-argument overload only reports and logs the
 * mode, with no UI and no error code.
 */
using iCareFone4SocialApp.Views.Dialogs;
using ICareFone.ViewModel.Helpers;
using TS.Common.Helper;
using TS.Foundation.Apps.SocialApps.Local;
using TS.ControlLib.Helpers;
using TS.Foundation.Data.AndroidDevice;
using TS.Foundation.Data.Device;
using System;
using System.Windows;

namespace iCareFone4SocialApp.Helpers
{
    public class AndroidDeviceViewHelper
    {
        /// <summary>
        /// The companion app that reads and writes the phone's own data.
        /// </summary>
        private const string ConnectAppId = "connect.companion";

        /// <summary>
        /// Installs the companion app on the Android phone; true once it is there.
        /// </summary>
        public static bool InstallConnectApp(string serialNumber, string deviceId)
        {
            // Without a device context no install is attempted; the serial number goes to the log
            // and the method reports failure.
            if (DeviceHelper.GetAndroidContext(deviceId) == null)
            {
                LogHelper.Error("InstallConnectApp: not connected " + serialNumber);
                return false;
            }
            // The result comes from a fresh IsAppInstalled check made after InstallApp, not from
            // anything InstallApp returns.
            AppDataBackup apps = new AppDataBackup();
            apps.InstallApp(deviceId, ConnectAppId);
            return apps.IsAppInstalled(deviceId, ConnectAppId);
        }

        /// <summary>
        /// This is for callers that need no error code; the code is computed and then dropped.
        /// </summary>
        public static bool CheckConnectMode(string deviceid, bool isAuto)
        {
            int errorCode ;
            return CheckConnectMode(deviceid, isAuto, out errorCode);
        }

        public static bool CheckConnectMode(string deviceid, bool isAuto,out int errorCode)
        {
            // A value of 0 is left only when the mode turns out to be running.
            errorCode = 0;
            IAndroidContext deviceContext = DeviceHelper.GetAndroidContext(deviceid);
            if(deviceContext==null)
            {
                // A missing context gets the same code, 20, that the Disconnect mode gets below.
                errorCode = 20;
                DeviceBaseViewHelper.ShowDisconnect(deviceid, isAuto);
                return false;
            }
            DispatcherHelper.OnUIThread(() =>
            {
                switch (deviceContext.ConnectMode)
                {
                    case AndroidDeviceConnectMode.ConnectModeMtp: ShowMTP(deviceid); break;
                    // In ADB mode the phone still needs the user to authorize the computer, so
                    // that control is shown.
                    case AndroidDeviceConnectMode.ConnectModeAdb: WinDialog.ShowDialog(new CtlAdroidAuthor(deviceid)); break;
                    // Running mode needs no guidance, so any WinDialog windows still open from
                    // earlier states are closed.
                    case AndroidDeviceConnectMode.RuningMode: WindowsHelper.CloseAllWindow<WinDialog>(); break;
                    case AndroidDeviceConnectMode.OffLine: ShowOffline(deviceContext); break;
                    case AndroidDeviceConnectMode.Disconnect: DeviceBaseViewHelper.ShowDisconnect(deviceid, isAuto); break;
                    default: break;
                }
            });
            var mode = deviceContext.ConnectMode;
            bool result = mode == AndroidDeviceConnectMode.RuningMode;
            if (!result)
            {
                // Example: ConnectModeAdb gives 100002, Disconnect gives 20, and MTP, OffLine or
                // any other non-running mode gives 100020.
                switch (mode)
                {
                    case AndroidDeviceConnectMode.Disconnect:
                        errorCode = 20;
                        break;
                    case AndroidDeviceConnectMode.ConnectModeAdb:
                        errorCode = 100002;
                        break;
                    default:
                        errorCode = 100020;
                        break;
                }
            }
            LogHelper.WriteLog($"Android Device state :Mode={mode}");
            return result;
        }
        public static bool CheckConnectMode(string deviceid)
        {
            IAndroidContext deviceContext = DeviceHelper.GetAndroidContext(deviceid);
            if(deviceContext==null)
            {
                return false;
            }
            var result = deviceContext.ConnectMode == AndroidDeviceConnectMode.RuningMode;
            LogHelper.WriteLog($"Android Device state :Mode={deviceContext.ConnectMode}");
            return result;
        }
        public static void ShowMTP(string _currentDeviceid)
        {
            var deviceContext = DeviceHelper.GetAndroidContext(_currentDeviceid);
            if(deviceContext!=null)
            {
                var manufacture = deviceContext.AndroidDeviceProperty.DeviceManufacture;
                // The lowercased name is used only for the brand lookup; the control receives the
                // original-case text.
                var manufactureName = manufacture.ToString().ToLower();
                DispatcherHelper.OnUIThread(() =>
                {
                    // Brands that CtlDebugBrand recognizes get the manufacturer-specific debugging
                    // guide, and all others get the general one.
                    if (CtlDebugBrand.BrandNameContains(manufactureName))
                        WinDialog.ShowDialog(new CtlDebugDeviceTypes(_currentDeviceid, manufacture.ToString()));
                    else
                        WinDialog.ShowDialog(new CtlDebugGeneral(_currentDeviceid));
                });
            }
        }
        public static void ShowOffline(IAndroidContext deviceContext)
        {
            // A null context shows nothing.
            if (deviceContext ==  null)
                return;
            DispatcherHelper.OnUIThread(() =>
            {
                // Open WinDialog windows are closed first, so the message box does not sit on top
                // of stale guidance.
                WindowsHelper.CloseAllWindow<WinDialog>();
                // The device's NameWithType is coloured and inserted into the localized
                // "connection_is_unstable" text.
                AppViewHelper.ShowOneButtonMessageBox(string.Format(AppViewHelper.GetAppResourceStr("connection_is_unstable"), AppViewHelper.GetColorText(deviceContext.NameWithType, "#06CFC8")));
            });
        }
    }
}
