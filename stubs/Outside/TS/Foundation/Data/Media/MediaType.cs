// Stand-in for the maker's TS.Foundation.Data.Media.MediaType (not published): the kind of a media file.

namespace TS.Foundation.Data.Media
{
    public enum MediaType
    {
        None = 0,
        MediaMusic = 1,
        MediaVideo = 2
    }
}
