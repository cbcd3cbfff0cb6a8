// Stand-in for the maker's TS.Foundation.Data.Photo.PhotoInfo (not published): a photo on a device; Path is its device path.
using System.Collections.Generic;

namespace TS.Foundation.Data.Photo
{
    public class PhotoInfo
    {
        public string Uuid { get; set; }
        public ulong PhotoID { get; set; }
        public PhotoAlbumType AlbumType { get; set; }
        public List<PhotoAlbum> Albums { get; set; }
        public string Path { get; set; }
        public string ThumbPath { get; set; }
    }
}
