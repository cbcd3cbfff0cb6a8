/*
 * Checks whether a connected iOS device is ready for use and shows the matching prompt when it is
 * not. CheckConnectMode looks up the device context and sends the UI thread a dialog chosen by the
 * device mode: unlock or trust, DFU, recovery, or disconnect. It then maps the mode and the lock
 * and trust flags to a pass result and a numeric error code. ShowDfu and ShowRecovery close every
 * open WinDialog before their message box. The iCloud checks query each service, prompt for those
 * still on, and query again, so the result reflects the state after the prompt.
 */
using ICareFone.ViewModel.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using TS.ControlLib.Dialogs;
using TS.ControlLib.Enums;
using TS.ControlLib.Helpers;
using TS.Common.Helper;
using TS.Foundation.Data.Device;
using TS.Service.Device;
using TS.Foundation.Data.iCloud;
using iCareFone4SocialApp.Views.Dialogs;

namespace iCareFone4SocialApp.Helpers
{
    public class IOSDeviceViewHelper
    {
        /// <summary>
        /// Convenience overload for callers that need only the pass result; the error code is
        /// discarded.
        /// </summary>
        public static bool CheckConnectMode(string deviceid, bool isAuto = false)
        {
            int errorCode = 0;
            return CheckConnectMode(deviceid, isAuto, out errorCode);
        }


        public static bool CheckConnectMode(string deviceid, bool isAuto, out int errorCode)
        {
            errorCode = 0;

            // No context for the id counts as disconnected: code 20, the disconnect prompt and
            // false, before any mode is examined.
            var device = DeviceHelper.GetIOSDeviceContext(deviceid);
            if (device == null)
            {
                errorCode = 20;
                DeviceBaseViewHelper.ShowDisconnect(deviceid, isAuto);
                return false;
            }
            if (device.Mode == DeviceMode.Normal)
            {
                // Called only in Normal mode, and its return value is not used; the lock and trust
                // flags are read from the context afterwards.
                DeviceHelper.IsIOSUnlockAndTrusted(deviceid);
            }
            // A locked or untrusted device in Normal mode gets the unlock dialog; modes without a
            // case here show nothing.
            DispatcherHelper.OnUIThread(() =>
            {
                switch (device.Mode)
                {
                    case DeviceMode.Normal:
                        {
                            if (device.IsLocked || !device.IsTrust)
                            {
                                IOSDeviceViewHelper.ShowUnlock(device);
                            }
                        }
                        break;
                    case DeviceMode.DFU:
                        ShowDfu(device);
                        break;
                    case DeviceMode.Recovery:
                        ShowRecovery(device);
                        break;
                    case DeviceMode.Disconnect_iOS:
                        DeviceBaseViewHelper.ShowDisconnect(deviceid, isAuto);
                        break;
                }
            });

            // The pass result and error code use the values read here, not those seen inside the
            // UI-thread callback.
            DeviceMode mode = device.Mode;
            bool isLocked = device.IsLocked;
            bool isTrust = device.IsTrust;

            bool isPass = mode == DeviceMode.Normal && !isLocked && isTrust;
            if (!isPass)
            {
                // The codes follow a fixed precedence: disconnected 20, locked 100003, untrusted
                // 100002, and any other mode, such as DFU or recovery, 100020. For example, a
                // Normal device that is both locked and untrusted reports 100003.
                if (mode == DeviceMode.Disconnect_iOS) errorCode = 20;
                else if (mode == DeviceMode.Normal && isLocked) errorCode = 100003;
                else if (mode == DeviceMode.Normal && !isTrust) errorCode = 100002;
                else errorCode = 100020;
            }

            LogHelper.WriteLog($"IOS Device state:Mode={mode},IsLocked={isLocked},IsTrust={isTrust}");
            return isPass;
        }

        public static void ShowUnlock(IDeviceContext deviceContext)
        {
            // A null context returns without showing anything.
            if (deviceContext == null) return;
            DispatcherHelper.OnUIThread(() =>
            {
                WinDialog.ShowDialog(new CtlIOSUnlock(deviceContext.DeviceID));
            });
        }

        public static void ShowDfu(IDeviceContext deviceContext)
        {
            string deviceName = deviceContext == null ? "" : deviceContext.NameWithType; ;

            DispatcherHelper.OnUIThread(() =>
            {
                // Every open WinDialog is closed before the message box appears; its OK button
                // opens the user-defined link HowExitDFU.
                WindowsHelper.CloseAllWindow<WinDialog>();
                var msg = AppViewHelper.GetAppResourceStr("exit_dfu_mode");
                TSMessageBox.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("dfu_mode"),
                    AppViewHelper.GetAppResourceStr("ok_button"), "", "",
                    msg, msg,
                    "", () => { CBSHelper.JumpUserDefineLink("HowExitDFU"); }, EnumMessageImage.Alert);
            });

        }

        public static void ShowRecovery(IDeviceContext deviceContext)
        {
            string deviceName = deviceContext == null ? "" : deviceContext.NameWithType;

            // The OK action opens the user-defined link Reiboot; as with DFU, every open WinDialog
            // is closed before the message box appears.
            Action okAction = () => { CBSHelper.JumpUserDefineLink("Reiboot"); };

            DispatcherHelper.OnUIThread(() =>
            {
                WindowsHelper.CloseAllWindow<WinDialog>();
                var msg = AppViewHelper.GetAppResourceStr("free_exit_recovery_mode");
                TSMessageBox.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("recovery_mode"),
                    AppViewHelper.GetAppResourceStr("ok_button"), "", "",
                    msg, msg, "", okAction, EnumMessageImage.Alert);
            });
        }
        public static bool CheckClosedFindMyIphone(string deviceID)
        {
            // A null or empty id is only logged; the check still runs with it.
            if (string.IsNullOrEmpty(deviceID))
            {
                LogHelper.Error("CheckClosedFindMyIphone is null");
            }
            // When the service is still on, the dialog is queued on the UI thread and the status
            // is read again, so the return value is whatever IsClosediCloud reports on that second
            // query.
            if (!DeviceHelper.IsClosediCloud(deviceID, iCloudType.Find_My_iPhone))
            {
                DispatcherHelper.OnUIThread(() =>
                {
                    WinDialog.ShowDialog(new CtlTurnOffFindMyIPhone(deviceID));
                });
                return DeviceHelper.IsClosediCloud(deviceID, iCloudType.Find_My_iPhone);
            }
            else
                return true;
        }

        /// <summary>
        /// True when the iCloud services given are off on the iPhone; for each one still on, the
        /// user is asked to turn it off (the answer is read after the dialog).
        /// </summary>
        public static bool CheckClosediCloud(string deviceId, iCloudType[] types)
        {
            // Every requested type must be off. An empty array gives an empty dictionary, for
            // which All returns true; a null array throws from the List constructor.
            return CheckClosediCloud(deviceId, new List<iCloudType>(types)).Values.All(o => o);
        }

        /// <summary>
        /// Whether each iCloud service given is off on the iPhone, after asking the user to turn off
        /// those still on.
        /// </summary>
        public static Dictionary<iCloudType, bool> CheckClosediCloud(string deviceId, List<iCloudType> types)
        {
            Dictionary<iCloudType, bool> closed = new Dictionary<iCloudType, bool>();
            // A type listed twice is checked twice but leaves one entry, since the indexer
            // overwrites the first result.
            foreach (iCloudType type in types)
            {
                if (!DeviceHelper.IsClosediCloud(deviceId, type))
                {
                    DispatcherHelper.OnUIThread(() =>
                    {
                        // The enum value's name fills the not_close_iCloud placeholder.
                        TSMessageBox.ShowOneButtonMessageBox(string.Format(AppViewHelper.GetAppResourceStr("not_close_iCloud"), type), AppViewHelper.GetAppResourceStr("ok_button"), "", "", "", "", "", null, EnumMessageImage.Warning);
                    });
                }
                // The status is queried again after the warning, so a service turned off meanwhile
                // counts as closed; services already off are queried twice.
                closed[type] = DeviceHelper.IsClosediCloud(deviceId, type);
            }
            return closed;
        }
    }
}
