// Stand-in for the maker's TS.Foundation.Data.Photo.PhotoAlbumType (not published): the kind of a photo album; bit 2 marks an album the companion app keeps.

namespace TS.Foundation.Data.Photo
{
    public enum PhotoAlbumType
    {
        CameraRoll = 1,
        AppAlbum = 2
    }
}
