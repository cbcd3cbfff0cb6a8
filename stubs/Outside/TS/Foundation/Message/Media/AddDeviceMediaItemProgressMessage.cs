// Stand-in for the maker's TS.Foundation.Message.Media.AddDeviceMediaItemProgressMessage (not published): upload progress of a media file.
using TS.Foundation.Data.Media;

namespace TS.Foundation.Message.Media
{
    public class AddDeviceMediaItemProgressMessage
    {
        public ProgressInfo progressInfo { get; set; }
    }
}
