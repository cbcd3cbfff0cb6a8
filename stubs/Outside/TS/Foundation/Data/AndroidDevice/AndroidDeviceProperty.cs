// Stand-in for the maker's TS.Foundation.Data.AndroidDevice.AndroidDeviceProperty (not published): what
// the device layer read from an Android phone.
namespace TS.Foundation.Data.AndroidDevice
{
    public class AndroidDeviceProperty
    {
        public string DeviceManufacture { get; set; }

        public string DeviceOSVersion { get; set; }

        /// <summary>USB product and vendor ids.</summary>
        public string PID { get; set; }

        public string VID { get; set; }
    }
}
