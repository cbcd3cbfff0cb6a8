// Stand-in for the maker's TS.Foundation.Message.Photo.AlbumTraversingMessage (not published): one album of a device.
using TS.Foundation.Data.Photo;

namespace TS.Foundation.Message.Photo
{
    public class AlbumTraversingMessage
    {
        public PhotoAlbum Info { get; set; }
    }
}
