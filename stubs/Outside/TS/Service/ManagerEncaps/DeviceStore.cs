// Helper of the device-layer stand-ins in this folder (not a maker's type): each manager keeps one state object per device id.
using System.Collections.Generic;

namespace TS.Service.ManagerEncaps
{
    internal static class DeviceStore
    {
        public static T Of<T>(Dictionary<string, T> devices, string deviceId) where T : new()
        {
            lock (devices)
            {
                if (!devices.TryGetValue(deviceId, out T state))
                {
                    devices[deviceId] = state = new T();
                }
                return state;
            }
        }
    }
}
