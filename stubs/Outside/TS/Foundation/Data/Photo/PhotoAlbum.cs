// Stand-in for the maker's TS.Foundation.Data.Photo.PhotoAlbum (not published): a photo album on a device.
using System.Collections.Generic;

namespace TS.Foundation.Data.Photo
{
    public class PhotoAlbum
    {
        public string AlbumUUID { get; set; }
        public PhotoAlbumType AlbumType { get; set; }
        public int PhotosCount { get; set; }
        public List<string> ThumPaths { get; set; }
    }
}
