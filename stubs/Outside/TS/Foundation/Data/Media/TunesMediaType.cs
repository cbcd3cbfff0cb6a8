// Stand-in for the maker's TS.Foundation.Data.Media.TunesMediaType (not published): the kind of a
// media item in the local iTunes library.
namespace TS.Foundation.Data.Media
{
    public enum TunesMediaType
    {
        UnKnown,
        // An item goes to the library under the MediaPlaylistType of its name with TS_IPT for TS_IMT (ConvertHelper):
        // songs under TS_IPT_Song, the kind the library scan reads. ToString gives a value's first name.
        TS_IMT_Song,
        SongMP3 = TS_IMT_Song,
        VideoMP4,
        VideoM4V,
        VoiceM4A,
        VoiceAudible,
        VideoPodcast,
        VideoVideoiPod,
        ImageFile
    }
}
