// Stand-in for the property set of the maker's TS.Foundation.Data.Device.IDeviceContext (not published).
namespace TS.Foundation.Data.Device
{
    public class DeviceProperty
    {
        public string DeviceClass { get; set; }

        /// <summary>
        /// The model identifier, e.g. iPhone10,1.
        /// </summary>
        public string ProductType { get; set; }

        public string ProductVersion { get; set; }

        /// <summary>
        /// The device's UDID (iOS backup folders are named after it).
        /// </summary>
        public string UniqueDeviceID { get; set; }
    }
}
