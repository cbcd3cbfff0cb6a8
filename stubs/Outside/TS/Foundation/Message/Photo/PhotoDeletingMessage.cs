// Stand-in for the maker's TS.Foundation.Message.Photo.PhotoDeletingMessage (not published): photos deleted so far.

namespace TS.Foundation.Message.Photo
{
    public class PhotoDeletingMessage
    {
        public int Count { get; set; }
    }
}
