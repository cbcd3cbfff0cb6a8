// Stand-in for the maker's TS.Foundation.Data.Photo.PhotoOperationType (not published): the photo operation to cancel.

namespace TS.Foundation.Data.Photo
{
    public enum PhotoOperationType
    {
        GetAll,
        ImportPhotos,
        ExportPhotos,
        DeletePhotos,
        DeleteAlbums
    }
}
