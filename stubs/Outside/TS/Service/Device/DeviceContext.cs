// Stand-in for the maker's device layer (not published): an iOS device as the device service keeps
// it; the repair session changes its mode and system version.
using TS.Foundation.Data.Device;
using TS.Foundation.Data.iCloud;

namespace TS.Service.Device
{
    public class DeviceContext : IDeviceContext
    {
        public DeviceContext(string id, string nameWithType, string productType, DeviceMode mode, string productVersion)
        {
            DeviceID = id;
            NameWithType = nameWithType;
            Mode = mode;
            Property = new DeviceProperty { ProductType = productType, ProductVersion = productVersion };
            IsTrust = true;
        }

        public string DeviceID { get; private set; }
        public bool IsIOSDevice { get { return true; } }
        public string NameWithType { get; private set; }
        public bool IsLocked { get; set; }
        public bool IsTrust { get; set; }
        public DeviceProperty Property { get; private set; }
        public DeviceProperty FirmwareInfo { get { return Property; } }
        public DeviceMode Mode { get; set; }

        public bool IsiCloudOn(iCloudType type)
        {
            return false;
        }
    }
}
