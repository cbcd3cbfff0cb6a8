// Stand-in for the maker's TS.Service.IDeviceService (not published): the connected devices.
using System.Collections.Generic;
using TS.Foundation.Data.Device;

namespace TS.Service
{
    public interface IDeviceService
    {
        IDeviceContext ActiveDevice { get; }

        /// <summary>
        /// The connected devices.
        /// </summary>
        List<IDeviceContextBase> Devices { get; }

        IDeviceContext GetDevice(string deviceId);

        /// <summary>
        /// Any connected device, iOS or Android.
        /// </summary>
        IDeviceContextBase GetDeviceContext(string deviceId);

        string GetDeviceID(IDeviceContext device);

        /// <summary>
        /// The model identifier of the device.
        /// </summary>
        string GetDeviceType(IDeviceContext device);

        bool IsDeviceConnected(string deviceId);

        bool IsDeviceEncrypted(string deviceId);

        /// <summary>
        /// Turns the iPhone's backup encryption off: 0 when done (or already off), 1 when the password is refused.
        /// </summary>
        int RemoveBackupPassword(string deviceId, string password);

        /// <summary>
        /// Re-reads the model-name table the device names come from.
        /// </summary>
        void UpdateDeviceJsonInfo();
    }
}
