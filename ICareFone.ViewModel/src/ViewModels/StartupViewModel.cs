using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ICareFone.Logic.Manager;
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
        /// Installs the Android USB driver the device layer needs before Windows 10, in the background: the
        /// package manager installs the driver package InstallAndDriver.exe beside the program.
        /// </summary>
        public void InstallAdroidDriver()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            Task.Run(() => LogHelper.WriteLog("InstallAdroidDriver: {0}", new PackageProcess().Install(Path.Combine(folder, "InstallAndDriver.exe"), folder)));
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
        /// Asks the Android phone with this serial number to show its USB-debugging prompt.
        /// </summary>
        public void ShowAuthenticate(string serial)
        {
            new AdbService().Show(serial, "Allow USB debugging?");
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
