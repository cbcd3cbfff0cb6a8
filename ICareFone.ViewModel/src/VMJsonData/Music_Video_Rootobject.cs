/*
 * Data shape for a media index that groups file-path lists by kind: music with its playlists,
 * videos, podcasts and audiobooks, each section an optional object.
 */
using System.Collections.Generic;
using TS.Common.Helper;

namespace ICareFone.ViewModel.VMJsonData
{
    public class Music_Video_Rootobject
    {
        public Musics musics { get; set; }
        public Videos videos { get; set; }

        public Podcasts podcasts { get; set; }

        public Audiobook audiobook { get; set; }
    }

    /// <summary>
    /// The music section: the song files of the index and its playlists.
    /// </summary>
    public class Musics
    {
        public List<string> music_file_path { get; set; }

        /// <summary>
        /// Playlist entries use PlaylistinfoV2 rather than Playlistinfo.
        /// </summary>
        public List<PlaylistinfoV2> PlayListInfo { get; set; }
    }

    public class Videos
    {
        public List<string> video_file_path { get; set; }
    }

    public class Podcasts
    {
        public List<string> podcasts_file_path { get; set; }
    }

    public class Audiobook
    {
        public List<string> audiobook_file_path { get; set; }
    }
}
