// Stand-in for the maker's TS.Foundation.Data.AndroidDevice.Properties.AndroidDeviceProperty (not published): the
// maker and system version the device layer reads from a connected Android phone.
namespace TS.Foundation.Data.AndroidDevice.Properties
{
    public class AndroidDeviceProperty
    {
        public string DeviceManufacture { get; set; }

        public string DeviceOSVersion { get; set; }
    }
}
