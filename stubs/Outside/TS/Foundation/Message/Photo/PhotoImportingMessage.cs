// Stand-in for the maker's TS.Foundation.Message.Photo.PhotoImportingMessage (not published): progress of the photo being imported.

namespace TS.Foundation.Message.Photo
{
    public class PhotoImportingMessage
    {
        public long CurrentSize { get; set; }
        public long CurrentTotalSize { get; set; }
    }
}
