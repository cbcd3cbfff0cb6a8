/*
 * Data shapes for the music-backup JSON: a root holding playlist links, playlist details, the list
 * of track files and a count, plus the per-track record read from each of those files.
 */
using System;

namespace ICareFone.ViewModel.VMJsonData
{
    public class Music_Rootobject
    {
        public Playlistasset[] PlayListAsset
        {
            get;
            set;
        }

        public Playlistinfo[] PlayListInfo
        {
            get;
            set;
        }
        public String[] music_file_path 
        { 
            get;
            set;
        }
        public Int32 musics_num
        {
            get;
            set;
        }
    }

    public class Playlistasset
    {
        public string MediaID
        {
            get;
            set;
        }
        public string PlayListID
        {
            get;
            set;
        }
    }

    public class Playlistinfo
    {
        public string ID
        {
            get;
            set;
        }
        public string IndexValue
        {
            get;
            set;
        }
        public string Title
        {
            get;
            set;
        }
        public string Total
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Every field is a string. ConvertMusic parses ID and Size as long, Duration as an
    /// invariant-culture double and MediaType as an int, and Filename must name an existing file
    /// for the track to be listed.
    /// </summary>
    public class MusicInfo
    {
        public string Duration 
        {
            get;
            set;
        }
        public string FileExtendName
        {
            get;
            set;
        }
        public string Filename
        {
            get;
            set;
        }
        public string ID
        {
            get;
            set;
        }
        public string MediaType
        {
            get;
            set;
        }
        public string Size
        {
            get;
            set;
        }
        public string Title
        {
            get;
            set;
        }
        public string Album
        {
            get;
            set;
        }
        public string Artist
        {
            get;
            set;
        }
    }
}
