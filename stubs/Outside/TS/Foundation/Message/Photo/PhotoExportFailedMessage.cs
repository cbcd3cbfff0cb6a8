// Stand-in for the maker's TS.Foundation.Message.Photo.PhotoExportFailedMessage (not published): a photo could not be exported.

namespace TS.Foundation.Message.Photo
{
    public class PhotoExportFailedMessage
    {
    }
}
