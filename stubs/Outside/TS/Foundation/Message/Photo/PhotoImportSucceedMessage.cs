// Stand-in for the maker's TS.Foundation.Message.Photo.PhotoImportSucceedMessage (not published): a photo was imported.

namespace TS.Foundation.Message.Photo
{
    public class PhotoImportSucceedMessage
    {
    }
}
