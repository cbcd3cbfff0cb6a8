// Stand-in for the maker's TS.Foundation.Data.Device.AndroidContext (not published): a connected Android phone with
// the state the device layer keeps of it (connect mode, serial number, maker and system version).
using TS.Foundation.Data.AndroidDevice;

namespace TS.Foundation.Data.Device
{
    public class AndroidContext : IAndroidContext
    {
        public string DeviceID { get; set; }

        public bool IsIOSDevice
        {
            get { return false; }
        }

        public string NameWithType { get; set; }

        public AndroidDeviceConnectMode ConnectMode { get; set; } = AndroidDeviceConnectMode.RuningMode;

        public string SerialNumber { get; set; }

        public string Brand { get; set; }

        public string AndroidVersion { get; set; }

        public AndroidDeviceProperty AndroidDeviceProperty
        {
            get { return new AndroidDeviceProperty { DeviceManufacture = Brand, DeviceOSVersion = AndroidVersion }; }
        }
    }
}
