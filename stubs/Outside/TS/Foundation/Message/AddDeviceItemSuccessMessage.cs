// Stand-in for the maker's TS.Foundation.Message.AddDeviceItemSuccessMessage (not published): a media file was added to a device.

namespace TS.Foundation.Message
{
    public class AddDeviceItemSuccessMessage
    {
        public string MediaFile { get; set; }
        public long MediaID { get; set; }
    }
}
