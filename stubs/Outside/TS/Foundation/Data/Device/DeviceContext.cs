// Stand-in for the maker's TS.Foundation.Data.Device.DeviceContext (not published): a connected iPhone
// with the state the device layer keeps of it (lock, trust, iCloud services, properties,
// mode; the repair session changes its mode and system version).
using System.Collections.Generic;
using TS.Foundation.Data.iCloud;
using TS.Service.Device;

namespace TS.Foundation.Data.Device
{
    public class DeviceContext : IDeviceContext
    {
        public DeviceContext()
        {
        }

        public DeviceContext(string id, string nameWithType, string productType, DeviceMode mode, string productVersion)
        {
            DeviceID = id;
            NameWithType = nameWithType;
            Mode = mode;
            Property = new DeviceProperty { ProductType = productType, ProductVersion = productVersion };
            IsTrust = true;
        }

        public string DeviceID { get; set; }

        public bool IsIOSDevice
        {
            get { return true; }
        }

        public string NameWithType { get; set; }

        public bool IsLocked { get; set; }

        public bool IsTrust { get; set; }

        public DeviceProperty Property { get; set; } = new DeviceProperty();

        public DeviceMode Mode { get; set; }

        /// <summary>The model identifier (Property.ProductType).</summary>
        public string DeviceType
        {
            get { return Property?.ProductType; }
        }

        public DeviceProperty FirmwareInfo
        {
            get { return Property; }
        }

        /// <summary>The iCloud services turned on.</summary>
        public HashSet<iCloudType> ICloudOn { get; } = new HashSet<iCloudType>();

        public bool IsiCloudOn(iCloudType type)
        {
            return ICloudOn.Contains(type);
        }
    }
}
