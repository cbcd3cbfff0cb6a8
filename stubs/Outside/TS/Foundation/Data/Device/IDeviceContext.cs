// Stand-in for the maker's TS.Foundation.Data.Device.IDeviceContext (not published): a connected iOS device.
using TS.Foundation.Data.iCloud;
using TS.Service.Device;

namespace TS.Foundation.Data.Device
{
    public interface IDeviceContext : IDeviceContextBase
    {
        bool IsLocked { get; }

        bool IsTrust { get; }

        DeviceProperty Property { get; }

        /// <summary>
        /// Normal, recovery or DFU mode.
        /// </summary>
        DeviceMode Mode { get; }

        /// <summary>
        /// The system the device runs: the same set as Property.
        /// </summary>
        DeviceProperty FirmwareInfo { get; }

        /// <summary>
        /// Whether the iCloud service is turned on on the device.
        /// </summary>
        bool IsiCloudOn(iCloudType type);
    }
}
