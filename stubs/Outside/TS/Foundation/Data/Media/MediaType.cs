// Stand-in for the maker's TS.Foundation.Data.Media.MediaType (not published): the kind of a media
// file as bits. The categories the iTunes views show are 音乐 (music), 媒体资料库 (media library,
// the audio kind that carries the playlists), 照片视频 (photo and video: the family CombinMediaType
// folds video kinds into), 铃声 (ringtones), 书籍 (books); 视频音乐照片铃声书籍 is all of them.
using System;

namespace TS.Foundation.Data.Media
{
    [Flags]
    public enum MediaType
    {
        None = 0,
        MediaMusic = 1,
        MediaVideo = 2,
        MediaPodcast = 4,
        BookAudio = 8,
        MediaTVShow = 0x40,
        MediaRecord = 0x100,
        MediaMovie = 0x800,
        PhotoAibum = 0x1000,
        Audio = 0x2000,
        VideoFile = 0x100000,
        // ConvertHelper's answer for a library playlist of no media kind: None, so 006 places it by its first item.
        UnKown = None,
        Unknown = 0x400000,
        铃声 = 0x4000,
        书籍 = BookAudio,
        音乐 = MediaMusic,
        媒体资料库 = Audio,
        照片视频 = PhotoAibum | MediaTVShow | MediaPodcast | MediaMovie | VideoFile | MediaVideo,
        视频音乐照片铃声书籍 = 照片视频 | 音乐 | 媒体资料库 | 铃声 | 书籍 | BookAudio | MediaRecord
    }
}
