// Stand-in for the maker's TS.Foundation.Message.Photo.PhotoDeleteFailedMessage (not published): a photo could not be deleted.

namespace TS.Foundation.Message.Photo
{
    public class PhotoDeleteFailedMessage
    {
    }
}
