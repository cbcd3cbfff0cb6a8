/*
 * Maps between the program's MediaType values, iTunes playlist kinds (MediaPlaylistType) and
 * iTunes item kinds (TunesMediaType), and copies media items between their device and local forms.
 * The mappings are switch tables that send anything unlisted to an unknown or default member. They
 * are not all inverses of each other, so a round trip can change the value. ConvertDeviceMediaItem
 * chains FromDeviceMediaType and ToiTunesMediaType, while IsEqual and HasExtraName compare items
 * and playlists by their fields and names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TS.Foundation.Data.Device;
using TS.Foundation.Data.Media;
using TS.Foundation.Helper;

namespace ICareFone.ViewModel.Helpers
{
    public class ConvertHelper
    {
        public static MediaType FromDeviceMediaType(DeviceMediaType dmt)
        {
            // Passes the value through with no mapping of its own; ConvertDeviceMediaItem relies
            // on it before calling ToiTunesMediaType.
            return dmt;
        }

        //不知道为什么会存在视频类型1048576，但上端会显示图片
        public static MediaType CombinMediaType(MediaType type)
        {
            // Only exact single values match a case; a value that already combines several flags
            // falls to default and is returned unchanged. Album, TV show and podcast each widen to
            // the same six-member mask, while record and video both narrow to MediaVideo.
            switch (type)
            {
                case MediaType.PhotoAibum:
                case MediaType.MediaTVShow:
                case MediaType.MediaPodcast:
                    return MediaType.PhotoAibum |
                        MediaType.MediaTVShow |
                         MediaType.MediaPodcast |
                         MediaType.MediaMovie |
                         MediaType.VideoFile |
                         MediaType.MediaVideo;
                case MediaType.MediaRecord:
                case MediaType.MediaVideo:
                    return MediaType.MediaVideo;

                default:
                    return type;
            }
        }

        /// <summary>
        /// 从iTunes的Playlist标识转换为FromMediaType类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static MediaType FromiTunesPlaylist(MediaPlaylistType type)
        {
            // Unlisted playlist kinds, including plain iTunes playlists, give UnKown.
            switch (type)
            {
                case MediaPlaylistType.MediaTypeIPTAudiobooks:
                    return MediaType.BookAudio;
                case MediaPlaylistType.MediaTypeIPTFolder:
                    return MediaType.PhotoAibum;
                case MediaPlaylistType.MediaTypeIPTMovieCollections:
                    return MediaType.MediaMovie;
                case MediaPlaylistType.MediaTypeIPTMusicVideos:
                    return MediaType.MediaMusic;
                case MediaPlaylistType.MediaTypeIPTPodcasts:
                    return MediaType.MediaPodcast;
                case MediaPlaylistType.MediaTypeIPTTVShows:
                    return MediaType.MediaTVShow;
                case MediaPlaylistType.MediaTypeIPTVoiceMemos:
                    return MediaType.MediaRecord;
                default:
                    return MediaType.UnKown;
            }
        }


        public static MediaPlaylistType FromMediaType(MediaType type)
        {
            // Not a full inverse of FromiTunesPlaylist: MediaRecord and MediaVideo both map to
            // voice memos, so MediaVideo comes back from FromiTunesPlaylist as MediaRecord.
            // Anything unlisted becomes a plain iTunesPlaylist.
            switch (type)
            {
                case MediaType.BookAudio:
                    return MediaPlaylistType.MediaTypeIPTAudiobooks;
                case MediaType.PhotoAibum:
                    return MediaPlaylistType.MediaTypeIPTFolder;
                case MediaType.MediaMovie:
                    return MediaPlaylistType.MediaTypeIPTMovieCollections;
                case MediaType.MediaMusic:
                    return MediaPlaylistType.MediaTypeIPTMusicVideos;
                case MediaType.MediaPodcast:
                    return MediaPlaylistType.MediaTypeIPTPodcasts;
                case MediaType.MediaTVShow:
                    return MediaPlaylistType.MediaTypeIPTTVShows;
                case MediaType.MediaRecord:
                case MediaType.MediaVideo:
                    return MediaPlaylistType.MediaTypeIPTVoiceMemos;
                default:
                    return MediaPlaylistType.iTunesPlaylist;
            }
        }

        /// <summary>
        /// 从iTunes的Playlist标识转换为FromMediaType类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static MediaType FromiTunesMediaType(TunesMediaType mediaType)
        {
            // These eight kinds pair one-to-one with ToiTunesMediaType, so those values survive a
            // round trip; all other kinds give UnKown.
            switch (mediaType)
            {
                case TunesMediaType.SongMP3:
                    return MediaType.MediaMusic;
                case TunesMediaType.VideoMP4:
                    return MediaType.MediaVideo;
                case TunesMediaType.VideoM4V:
                    return MediaType.MediaMovie;
                case TunesMediaType.VoiceM4A:
                    return MediaType.MediaRecord;
                case TunesMediaType.VideoPodcast:
                    return MediaType.MediaPodcast;
                case TunesMediaType.VideoVideoiPod:
                    return MediaType.MediaTVShow;
                case TunesMediaType.VoiceAudible:
                    return MediaType.BookAudio;
                case TunesMediaType.ImageFile:
                    return MediaType.PhotoAibum;
                default:
                    return MediaType.UnKown;
            }
        }

        public static TunesMediaType ToiTunesMediaType(MediaType mediaType)
        {
            // Inverse of FromiTunesMediaType for its eight values; any other value gives
            // TunesMediaType.UnKnown.
            switch (mediaType)
            {
                case MediaType.MediaMusic:
                    return TunesMediaType.SongMP3;
                case MediaType.MediaVideo:
                    return TunesMediaType.VideoMP4;
                case MediaType.MediaMovie:
                    return TunesMediaType.VideoM4V;
                case MediaType.MediaRecord:
                    return TunesMediaType.VoiceM4A;
                case MediaType.MediaPodcast:
                    return TunesMediaType.VideoPodcast;
                case MediaType.MediaTVShow:
                    return TunesMediaType.VideoVideoiPod;
                case MediaType.BookAudio:
                    return TunesMediaType.VoiceAudible;
                case MediaType.PhotoAibum:
                    return TunesMediaType.ImageFile;
                default:
                    return TunesMediaType.UnKnown;
            }
        }

        public static MediaPlaylistType TunesItemToPlaylistType(TunesMediaType type)
        {
            MediaPlaylistType playlistType=MediaPlaylistType.iTunesPlaylist;
            // TV shows, podcasts and MP4 video are mapped directly, the last to voice memos, as
            // FromMediaType does for MediaVideo. Any other kind is matched by member name, with
            // "TS_IMT" in the name replaced by "TS_IPT". When no MediaPlaylistType member has that
            // name, Enum.TryParse leaves the zero value of MediaPlaylistType as the result.
            switch (type)
            {
                case TunesMediaType.VideoVideoiPod://TVShow
                    return MediaPlaylistType.MediaTypeIPTTVShows;
                case TunesMediaType.VideoPodcast://Podcast
                    return MediaPlaylistType.MediaTypeIPTPodcasts;
                case TunesMediaType.VideoMP4:
                    return MediaPlaylistType.MediaTypeIPTVoiceMemos;
                default:
                    Enum.TryParse(type.ToString().Replace("TS_IMT","TS_IPT"),out playlistType);
                    return playlistType; 
            }
        }

        

        /// <summary>
        /// Convert device media item to local iTunes media item
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static LocalMediaItem ConvertDeviceMediaItem(DeviceMediaItem item)
        {
            // Copies the descriptive fields and converts the media kind to its iTunes form; a kind
            // outside ToiTunesMediaType's eight becomes TunesMediaType.UnKnown.
            return new LocalMediaItem
            {
                Album = item.Album,
                Artist = item.Artist,
                FileType = item.FileType,
                TimeLen = item.TimeLen,
                Title = item.Title,
                FileSize = item.FileSize,
                MediaType = ToiTunesMediaType(FromDeviceMediaType(item.MediaType))
            };
        }


        public static DeviceMediaItem ConvertLocalMediaItem(LocalMediaItem item)
        {
            // Copies the same six fields back; no media type is assigned, so the new item keeps
            // its default.
            return new DeviceMediaItem
            {
                Album = item.Album,
                Artist = item.Artist,
                FileType = item.FileType,
                TimeLen = item.TimeLen,
                Title = item.Title,
                FileSize = item.FileSize
            };
        }

        public static bool IsEqual(DeviceMediaItem deviceMediaItem, LocalMediaItem listItem)
        {
            // Title, size and artist must match exactly, while TimeLen only has to agree to within
            // one after dividing by 1000 and truncating. Example: 61500 and 62900 give 61 and 62,
            // a difference of 1, so they match. By contrast, 61999 and 63000 give 61 and 63, so
            // they do not.
            return listItem.Title == deviceMediaItem.Title &&
                   listItem.FileSize == deviceMediaItem.FileSize &&
                   Math.Abs((int)(listItem.TimeLen/1000.00) - (int)(deviceMediaItem.TimeLen/1000.00))<2 &&
                   listItem.Artist == deviceMediaItem.Artist;
        }

        public static bool IsEqual(DeviceMediaItem deviceMediaItem, DeviceMediaItem listItem)
        {
            // Same matching rule as the overload above, applied to two device items.
            return listItem.Title == deviceMediaItem.Title &&
                   listItem.FileSize == deviceMediaItem.FileSize &&
                   Math.Abs((int)(listItem.TimeLen / 1000.00) - (int)(deviceMediaItem.TimeLen / 1000.00)) < 2 &&
                   listItem.Artist == deviceMediaItem.Artist;
        }

        /// <summary>
        /// 在最重要的文件夹之间相互核对一下（播放列表2*播放列表）==>数目是不是一致?这个方法在播放列表那里也有使用，只要一找到播放列表不一致就Break
        /// </summary>
        /// <param name="devMediaPlaylist"></param>
        /// <param name="localMediaPlaylist"></param>
        /// <returns></returns>
        public static bool HasExtraName(List<DeviceMediaPlaylist> devMediaPlaylist, List<LocalMediaPlaylist> localMediaPlaylist)
        {
            bool bRetHasExtraName = false;
            // With nothing on the device there is nothing extra; with device playlists but no
            // local ones, every device name counts as extra.
            if (devMediaPlaylist == null || devMediaPlaylist.Count < 1)
                return false;

            if (localMediaPlaylist == null || localMediaPlaylist.Count < 1)
                return true;

            // Example: device names {A, B} against local {A} give true once B is reached; names
            // are compared with ==, so case matters.
            foreach (var devLst in devMediaPlaylist)
            {
                bool bFound = false;
                foreach (var localLst in localMediaPlaylist)
                {
                    // Returns true as soon as a device playlist has no local playlist with the
                    // same name.
                    if (localLst.Name == devLst.Name)
                    {
                        bFound = true;
                        break;
                    }
                }
                if (!bFound)
                    bRetHasExtraName = true;
                if (bRetHasExtraName)
                    break;
            }

            return bRetHasExtraName;
        }

    }
}
