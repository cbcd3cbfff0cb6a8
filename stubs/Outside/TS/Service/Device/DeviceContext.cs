// Stand-in for the maker's device layer (not published): a device as the device service keeps it;
// the repair session changes its mode and firmware.
namespace TS.Service.Device
{
    public class DeviceContext : IDeviceContext
    {
        public DeviceContext(string id, string nameWithType, string productType, DeviceMode mode, string productVersion)
        {
            ID = id;
            NameWithType = nameWithType;
            ProductType = productType;
            Mode = mode;
            FirmwareInfo = new FirmwareInfo { ProductVersion = productVersion };
        }

        public string ID { get; private set; }
        public string NameWithType { get; private set; }
        public string ProductType { get; private set; }
        public DeviceMode Mode { get; set; }
        public FirmwareInfo FirmwareInfo { get; private set; }
    }
}
