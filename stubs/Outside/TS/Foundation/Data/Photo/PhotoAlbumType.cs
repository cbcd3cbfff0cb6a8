// Stand-in for the maker's TS.Foundation.Data.Photo.PhotoAlbumType (not published): the kind number of
// an album as the backup scan or the device reports it; bit 2 marks an album the companion app keeps.
namespace TS.Foundation.Data.Photo
{
    public enum PhotoAlbumType : ulong
    {
        CameraRoll = 1,
        AppAlbum = 2
    }
}
