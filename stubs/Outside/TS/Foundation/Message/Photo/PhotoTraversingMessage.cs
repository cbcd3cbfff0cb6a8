// Stand-in for the maker's TS.Foundation.Message.Photo.PhotoTraversingMessage (not published): one photo of a device.
using TS.Foundation.Data.Photo;

namespace TS.Foundation.Message.Photo
{
    public class PhotoTraversingMessage
    {
        public PhotoInfo Info { get; set; }
    }
}
