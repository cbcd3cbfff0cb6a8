// Stand-in for the maker's TS.Foundation.Message.Photo.PhotoDeleteSucceedMessage (not published): a photo was deleted.

namespace TS.Foundation.Message.Photo
{
    public class PhotoDeleteSucceedMessage
    {
    }
}
