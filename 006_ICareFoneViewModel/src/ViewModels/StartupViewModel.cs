using System;
using System.Linq;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewDataModels;
using TS.Common.Helper;
using TS.Foundation.Data.Device;
using TS.Service;

namespace ICareFone.ViewModel.ViewModels
{
    /// <summary>
    /// Starts the device framework and listens to phones connecting and leaving: iPhones after
    /// StartListenIOSConnect, Android phones after StartADBServerAndListenConnect. ViewData.Items holds
    /// the phones connected now; ActionDeviceStateChanged tells of one that connected, ActionDeviceDisconnected
    /// of one that left.
    /// </summary>
    public class StartupViewModel : ProcessViewModelBase
    {
        private bool _listenIOS;
        private bool _listenAndroid;
        private DeviceService _events;

        public event Action<IDeviceContextBase> ActionDeviceDisconnected;

        public event Action<IDeviceContextBase> ActionDeviceStateChanged;

        public StartupViewData ViewData { get; } = new StartupViewData();

        /// <summary>
        /// Registers the application context (and with it the device service) the helpers resolve.
        /// </summary>
        public void SimplestToolInitializer()
        {
            IoC.Get<ApplicationContext>();
        }

        /// <summary>
        /// The Android USB driver the device layer needs before Windows 10 (the device layer here has
        /// no driver to install).
        /// </summary>
        public void InstallAdroidDriver()
        {
        }

        public void StartListenIOSConnect(bool isListen)
        {
            _listenIOS = isListen;
            Listen();
        }

        public void StartADBServerAndListenConnect()
        {
            _listenAndroid = true;
            Listen();
        }

        /// <summary>
        /// Asks the Android phone with this serial number to show its USB-debugging prompt (the
        /// device layer here has no such request; the phone shows its prompt itself).
        /// </summary>
        public void ShowAuthenticate(string serial)
        {
        }

        public void StopListen()
        {
            _listenIOS = false;
            _listenAndroid = false;
            if (_events != null)
            {
                _events.ConnectionChanged -= OnConnectionChanged;
                _events = null;
            }
        }

        private void Listen()
        {
            if (_events == null && (_events = DeviceHelper.IOSDeviceService as DeviceService) != null)
            {
                _events.ConnectionChanged += OnConnectionChanged;
            }
        }

        private bool IsListened(IDeviceContextBase device)
        {
            return device.IsIOSDevice ? _listenIOS : _listenAndroid;
        }

        private void OnConnectionChanged(string deviceId, bool connected)
        {
            IDeviceContextBase device;
            lock (ViewData.Items)
            {
                device = ViewData.Items.FirstOrDefault(d => d.DeviceID == deviceId);
                if (device != null)
                {
                    ViewData.Items.Remove(device);
                }
                if (connected)
                {
                    device = DeviceHelper.GetDeviceContext(deviceId);
                    if (device == null || !IsListened(device))
                    {
                        return;
                    }
                    ViewData.Items.Add(device);
                }
            }
            if (connected)
            {
                ActionDeviceStateChanged?.Invoke(device);
            }
            else if (device != null)
            {
                ActionDeviceDisconnected?.Invoke(device);
            }
        }
    }
}
