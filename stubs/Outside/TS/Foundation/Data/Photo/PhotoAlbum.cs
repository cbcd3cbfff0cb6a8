// Stand-in for the maker's TS.Foundation.Data.Photo.PhotoAlbum (not published): an album in a backup or on a device.
using System.Collections.Generic;

namespace TS.Foundation.Data.Photo
{
    public class PhotoAlbum
    {
        public ulong AlbumID { get; set; }

        public string AlbumName { get; set; }

        public string AlbumUUID { get; set; }

        public PhotoAlbumType AlbumType { get; set; }

        public int PhotosCount { get; set; }

        public List<PhotoInfo> Photos { get; set; }

        public List<string> ThumPaths { get; set; }
    }
}
