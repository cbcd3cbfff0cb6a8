// Stand-in for the maker's TS.Foundation.Data.Photo.PhotoAlbumType (not published): the kind number of
// an album as the backup scan reports it.
namespace TS.Foundation.Data.Photo
{
    public enum PhotoAlbumType : ulong
    {
    }
}
