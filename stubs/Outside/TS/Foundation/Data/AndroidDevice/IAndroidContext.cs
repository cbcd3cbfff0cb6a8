// Stand-in for the maker's TS.Foundation.Data.AndroidDevice.IAndroidContext (not published): a connected Android device.
using TS.Foundation.Data.Device;

namespace TS.Foundation.Data.AndroidDevice
{
    public interface IAndroidContext : IDeviceContextBase
    {
        AndroidDeviceConnectMode ConnectMode { get; }

        string SerialNumber { get; }

        string Brand { get; }

        string AndroidVersion { get; }

        /// <summary>
        /// The phone's maker is its brand; its system version the Android version.
        /// </summary>
        AndroidDeviceProperty AndroidDeviceProperty
        {
            get { return new AndroidDeviceProperty { DeviceManufacture = Brand, DeviceOSVersion = AndroidVersion }; }
        }
    }
}
