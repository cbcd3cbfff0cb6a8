// Stand-in for the maker's TS.Foundation.Message.AddDeviceItemFailureMessage (not published): a media file could not be added to a device.

namespace TS.Foundation.Message
{
    public class AddDeviceItemFailureMessage : ErrorMessage
    {
    }
}
