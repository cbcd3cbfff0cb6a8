// Stand-in for the maker's device layer behind TS.Service.IDeviceService (not published): keeps the
// devices it is told are connected (AddDevice/RemoveDevice, with the iPhone backup password if one is set),
// answers from them and reports each change.
using System;
using System.Collections.Generic;
using System.Linq;
using TS.Foundation.Data.Device;

namespace TS.Service
{
    public class DeviceService : IDeviceService
    {
        private readonly List<IDeviceContextBase> _devices = new List<IDeviceContextBase>();
        private readonly Dictionary<string, string> _encrypted = new Dictionary<string, string>();

        /// <summary>
        /// Raised with the device id and whether it is now connected.
        /// </summary>
        public event Action<string, bool> ConnectionChanged;

        public void AddDevice(IDeviceContextBase device, bool backupEncrypted = false, string backupPassword = null)
        {
            lock (_devices)
            {
                _devices.RemoveAll(d => d.DeviceID == device.DeviceID);
                _devices.Add(device);
                if (backupEncrypted)
                {
                    _encrypted[device.DeviceID] = backupPassword;
                }
            }
            ConnectionChanged?.Invoke(device.DeviceID, true);
        }

        public void RemoveDevice(string deviceId)
        {
            lock (_devices)
            {
                _devices.RemoveAll(d => d.DeviceID == deviceId);
                _encrypted.Remove(deviceId);
            }
            ConnectionChanged?.Invoke(deviceId, false);
        }

        /// <summary>
        /// The connected devices.
        /// </summary>
        public List<IDeviceContextBase> Devices
        {
            get { lock (_devices) { return _devices.ToList(); } }
        }

        public IDeviceContext ActiveDevice
        {
            get { lock (_devices) { return _devices.OfType<IDeviceContext>().LastOrDefault(); } }
        }

        public IDeviceContext GetDevice(string deviceId)
        {
            return GetDeviceContext(deviceId) as IDeviceContext;
        }

        public IDeviceContextBase GetDeviceContext(string deviceId)
        {
            lock (_devices) { return _devices.FirstOrDefault(d => d.DeviceID == deviceId); }
        }

        public string GetDeviceID(IDeviceContext device)
        {
            return device == null ? string.Empty : device.DeviceID;
        }

        public string GetDeviceType(IDeviceContext device)
        {
            return device == null || device.Property == null ? null : device.Property.ProductType;
        }

        public bool IsDeviceConnected(string deviceId)
        {
            return GetDeviceContext(deviceId) != null;
        }

        public bool IsDeviceEncrypted(string deviceId)
        {
            lock (_devices) { return _encrypted.ContainsKey(deviceId); }
        }

        public int RemoveBackupPassword(string deviceId, string password)
        {
            lock (_devices)
            {
                string known;
                if (_encrypted.TryGetValue(deviceId, out known) && known != password)
                {
                    return 1;
                }
                _encrypted.Remove(deviceId);
                return 0;
            }
        }

        /// <summary>
        /// The names come from the device contexts themselves, so there is no table to re-read.
        /// </summary>
        public void UpdateDeviceJsonInfo()
        {
        }
    }
}
