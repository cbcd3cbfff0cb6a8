// Stand-in for the maker's TS.Foundation.Data.Media.MediaType (not published): the kind of a media
// file as bits; the named families (书籍 books, 媒体资料库 media library, 照片视频 photo video,
// 铃声 ringtones, 音乐 music, 视频音乐照片铃声书籍 all) are unions of the kinds.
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
        UnKown = 0x200000,
        Unknown = 0x400000,
        铃声 = 0x4000,
        书籍 = 0x8000,
        音乐 = MediaMusic | Audio,
        照片视频 = PhotoAibum | MediaVideo | MediaMovie | MediaTVShow | VideoFile,
        媒体资料库 = MediaMusic | MediaVideo | MediaPodcast | BookAudio | MediaTVShow | MediaRecord | MediaMovie,
        视频音乐照片铃声书籍 = 照片视频 | 音乐 | 铃声 | 书籍 | MediaPodcast | BookAudio | MediaRecord
    }
}
