// Stand-in for the maker's TS.Foundation.Message.Photo.PhotoExportingMessage (not published): progress of the photo being exported.

namespace TS.Foundation.Message.Photo
{
    public class PhotoExportingMessage
    {
        public long CurrentSize { get; set; }
        public long CurrentTotalSize { get; set; }
    }
}
