// Stand-in for the maker's TS.Foundation.Message.Photo.PhotoExportSuccessMessage (not published): a photo was exported.

namespace TS.Foundation.Message.Photo
{
    public class PhotoExportSuccessMessage
    {
    }
}
