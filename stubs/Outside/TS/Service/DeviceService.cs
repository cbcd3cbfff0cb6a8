// Stand-in for the maker's device service (not published): keeps the devices the host reports
// connected; the last connected one is active.
using System;
using System.Collections.Generic;
using System.Linq;
using TS.Service.Device;

namespace TS.Service
{
    public class DeviceService : IDeviceService
    {
        private readonly Dictionary<string, DeviceContext> _Devices = new Dictionary<string, DeviceContext>();

        /// <summary>
        /// Raised with the device id and whether it is now connected.
        /// </summary>
        public event Action<string, bool> ConnectionChanged;

        public IDeviceContext ActiveDevice { get; private set; }

        public void Connect(DeviceContext device)
        {
            lock (_Devices)
            {
                _Devices[device.ID] = device;
                ActiveDevice = device;
            }
            ConnectionChanged?.Invoke(device.ID, true);
        }

        public void Disconnect(string id)
        {
            lock (_Devices)
            {
                _Devices.Remove(id);
                ActiveDevice = _Devices.Values.LastOrDefault();
            }
            ConnectionChanged?.Invoke(id, false);
        }

        public IDeviceContext GetDevice(string id)
        {
            lock (_Devices)
            {
                DeviceContext device;
                return id != null && _Devices.TryGetValue(id, out device) ? device : null;
            }
        }

        public string GetDeviceID(IDeviceContext device)
        {
            var known = device as DeviceContext;
            return known == null ? null : known.ID;
        }

        public string GetDeviceType(IDeviceContext device)
        {
            var known = device as DeviceContext;
            return known == null ? null : known.ProductType;
        }

        public bool IsDeviceConnected(string id)
        {
            return GetDevice(id) != null;
        }
    }
}
