// Stand-in for the maker's TS.Foundation.Data.Photo.PhotoSite (not published): where a photo is kept.
namespace TS.Foundation.Data.Photo
{
    public enum PhotoSite
    {
        iOS,
        iCloud,
        libraryiCloud
    }
}
