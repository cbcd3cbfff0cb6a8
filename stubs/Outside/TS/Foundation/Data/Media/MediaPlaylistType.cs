// Stand-in for the maker's TS.Foundation.Data.Media.MediaPlaylistType (not published): the kind of a local media library playlist.

namespace TS.Foundation.Data.Media
{
    public enum MediaPlaylistType
    {
        ALL,
        DEFAULT,
        FAVORITES,
        NORMAL,
        ONTHETOP,
        RECENT,
        STOREALBUM,
        UNKNOW,
        iTunesPlaylist,
        MediaTypeIPTAudiobooks,
        MediaTypeIPTFolder,
        MediaTypeIPTMovieCollections,
        MediaTypeIPTMusicVideos,
        MediaTypeIPTPodcasts,
        MediaTypeIPTTVShows,
        MediaTypeIPTVoiceMemos,
        // The kind of the local library's songs (TunesMediaType.TS_IMT_Song), the kind 1 its scan reads.
        TS_IPT_Song = 1
    }
}
