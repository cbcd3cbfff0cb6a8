// Stand-in for the maker's TS.Foundation.Message.Photo.PhotoImportFailedMessage (not published): a photo could not be imported.

namespace TS.Foundation.Message.Photo
{
    public class PhotoImportFailedMessage
    {
        public string FileName { get; set; }
    }
}
