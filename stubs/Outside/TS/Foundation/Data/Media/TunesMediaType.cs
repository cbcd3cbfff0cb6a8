// Stand-in for the maker's TS.Foundation.Data.Media.TunesMediaType (not published): the kind of a
// media item in the local iTunes library.
namespace TS.Foundation.Data.Media
{
    public enum TunesMediaType
    {
        UnKnown,
        SongMP3,
        VideoMP4,
        VideoM4V,
        VoiceM4A,
        VoiceAudible,
        VideoPodcast,
        VideoVideoiPod,
        ImageFile
    }
}
