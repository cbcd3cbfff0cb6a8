/*
 * Turns the combined media index JSON into selectable backup items. The root object lists, for
 * each category, paths of further JSON files that each hold an array of entries. Every entry that
 * is non-null and whose file exists is converted by a category-specific method. Each converter
 * starts from the device media manager's probe of the file and then overwrites fields with values
 * from the index. The two-list overload spreads categories over items and attachmentItems, while
 * the option-type overload reads one category into a single list.
 */
using ICareFone.ViewModel.VMDataModels.BackupDataModels;
using System;
using System.Collections.Generic;
using System.IO;
using TS.Foundation;
using TS.Foundation.Data;
using TS.Foundation.Data.Media;
using TS.Foundation.Data.Restore;
using TS.Foundation.Helper;
using TS.Service;

using TS.Common.Helper;

namespace ICareFone.ViewModel.VMJsonData
{
    /// <summary>
    /// Reads the newer combined index that holds music, videos, audiobooks and podcasts.
    /// </summary>
    public class MusicAndVideo : DataParseBase
    {
        #region Parse phone music and video info
        /// <summary>
        /// Parse json info
        /// </summary>
        /// <param name="info"></param>
        /// <param name="items"></param>
        public override void ParseJsonInfo(string info, List<ISelectableItem> items, List<ISelectableItem> attachmentItems)
        {
            // Null or empty input leaves both lists untouched.
            if (string.IsNullOrEmpty(info))
            {
                return;
            }

            Music_Video_Rootobject musicAndVideoInfo = null;
            // Malformed JSON is logged together with the full input text and is not rethrown.
            // musicAndVideoInfo then stays null, so the check below ends the call.
            try
            {
                musicAndVideoInfo = SerializableHelper.JsonDerialize<Music_Video_Rootobject>(info);
            }
            catch (System.Exception ex)
            {
                LoggerHelper.Error("MusicAndVideo.ParseJsonInfo, Exeception info:", ex);
                LoggerHelper.Info("MusicAndVideo.ParseJsonInfo, json info = " + info);
            }
            // Returns early only when both music and video are missing. Audiobooks and podcasts
            // alone still reach the checks below.
            if (musicAndVideoInfo == null || (musicAndVideoInfo.musics == null && musicAndVideoInfo.videos == null))
            {
                return;
            }

            // The music section is used only when it has a file path list, so playlists given
            // without any track files are never built.
            if (musicAndVideoInfo.musics != null && musicAndVideoInfo.musics.music_file_path != null)
            {
                List<DeviceMediaPlaylist> playlists = null;
                // Playlists are built first so that each track can link to them by ID. Medias is
                // left null, so the tracks hold the playlist links and the playlists do not list
                // their tracks.
                if (musicAndVideoInfo.musics.PlayListInfo != null)
                {
                    // The list is built anew on each call, and every track converted in this call
                    // shares these same playlist objects.
                    playlists = new List<DeviceMediaPlaylist>();
                    foreach (PlaylistinfoV2 p in musicAndVideoInfo.musics.PlayListInfo)
                    {
                        // Null playlist entries are skipped, so they never become link targets for
                        // tracks.
                        if (p == null)
                        {
                            continue;
                        }
                        DeviceMediaPlaylist playlist = new DeviceMediaPlaylist();
                        playlist.Name = p.Title;
                        try
                        {
                            playlist.Id = p.ID;
                        }
                        catch { }
                        try
                        {
                            playlist.Index = p.IndexValue;
                        }
                        catch { }
                        try
                        {
                            playlist.Total = p.Total;
                        }
                        catch { }
                        playlist.Medias = null;
                        playlists.Add(playlist);
                    }
                }
                // Each path is read as its own JSON file. A path that yields no array is passed
                // over, and the remaining paths are still read.
                foreach (string file in musicAndVideoInfo.musics.music_file_path)
                {
                    if (string.IsNullOrEmpty(file))
                    {
                        continue;
                    }

                    // A null result, whatever caused it, only skips this one file.
                    MusicInfoV2[] fileInfo = SerializableHelper.JsonFileDerialize<MusicInfoV2[]>(file);
                    if (fileInfo == null)
                    {
                        continue;
                    }

                    foreach (MusicInfoV2 m in fileInfo)
                    {
                        // Only entries with media_type 1 are taken as music, and their files must
                        // exist.
                        if (m == null || !File.Exists(m.FileFullPath) || 1 != m.media_type)
                        {
                            continue;
                        }
                        // playlists is null when the index has no PlayListInfo, and ConvertMusic
                        // then leaves the track's Playlists unset.
                        DeviceMediaItem item = ConvertMusic(m, playlists);
                        if (item == null)
                        {
                            continue;
                        }
                        // Items are appended in file order and then entry order, and nothing here
                        // sorts or removes duplicates.
                        items.Add(new BackupMediaInfo() { Info = item });
                    }
                }
            }

            // Videos from this section go to attachmentItems, not to items.
            if (musicAndVideoInfo.videos != null && musicAndVideoInfo.videos.video_file_path != null)
            {
                foreach (string file in musicAndVideoInfo.videos.video_file_path)
                {
                    if (string.IsNullOrEmpty(file))
                    {
                        continue;
                    }

                    VideoInfoV2[] fileInfo = SerializableHelper.JsonFileDerialize<VideoInfoV2[]>(file);
                    if (fileInfo == null)
                    {
                        continue;
                    }

                    foreach (VideoInfoV2 v in fileInfo)
                    {
                        // Unlike music, video entries are not filtered by media_type, so every
                        // existing file in these arrays is taken.
                        if (v == null || !File.Exists(v.FileFullPath))
                        {
                            continue;
                        }
                        DeviceMediaItem item = ConvertVideo(v);
                        if (item == null)
                        {
                            continue;
                        }
                        attachmentItems.Add(new BackupMediaInfo() { Info = item });
                    }
                }
            }

            // Audiobooks join items, the same list that holds music.
            if (musicAndVideoInfo.audiobook != null && musicAndVideoInfo.audiobook.audiobook_file_path != null)
            {
                foreach (string file in musicAndVideoInfo.audiobook.audiobook_file_path)
                {
                    if (string.IsNullOrEmpty(file))
                    {
                        continue;
                    }

                    AudioBookInfo[] fileInfo = SerializableHelper.JsonFileDerialize<AudioBookInfo[]>(file);
                    if (fileInfo == null)
                    {
                        continue;
                    }

                    foreach (AudioBookInfo v in fileInfo)
                    {
                        if (v == null || !File.Exists(v.FileFullPath))
                        {
                            continue;
                        }
                        // ConvertAudiobook returns null only for null input, which was already
                        // excluded above, so this check does not drop any entry.
                        DeviceMediaItem item = ConvertAudiobook(v);
                        if (item == null)
                        {
                            continue;
                        }
                        items.Add(new BackupMediaInfo() { Info = item });
                    }
                }
            }
            // Podcast files are read the same way, but each item is placed according to the media
            // type that ConvertPodcasts chose.
            if (musicAndVideoInfo.podcasts != null && musicAndVideoInfo.podcasts.podcasts_file_path != null)
            {
                foreach (string file in musicAndVideoInfo.podcasts.podcasts_file_path)
                {
                    if (string.IsNullOrEmpty(file))
                    {
                        continue;
                    }

                    PodcastsInfo[] fileInfo = SerializableHelper.JsonFileDerialize<PodcastsInfo[]>(file);
                    if (fileInfo == null)
                    {
                        continue;
                    }

                    foreach (PodcastsInfo v in fileInfo)
                    {
                        if (v == null || !File.Exists(v.FileFullPath))
                        {
                            continue;
                        }
                        DeviceMediaItem item = ConvertPodcasts(v);
                        if (item == null)
                        {
                            continue;
                        }
                        // Converted podcasts are only ever Podcasts or Video, so every item
                        // reaches one of these two lists.
                        if (item.MediaType == DeviceMediaType.Video)
                        {
                            // Video podcasts join items, the list that holds music and audiobooks.
                            // Audio podcasts join attachmentItems, the list that holds videos.
                            items.Add(new BackupMediaInfo() { Info = item });
                        }
                        else if (item.MediaType == DeviceMediaType.Podcasts)
                        {
                            attachmentItems.Add(new BackupMediaInfo() { Info = item });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads only the section for the requested restore category into items. Other categories
        /// add nothing.
        /// </summary>
        public void ParseJsonInfo(string info, List<ISelectableItem> items, TS.Foundation.Data.Restore.RestoreOptionType restoreOptionType)
        {
            // As in the overload above, null or empty input adds nothing to items.
            if (string.IsNullOrEmpty(info))
            {
                return;
            }

            Music_Video_Rootobject musicAndVideoInfo = null;
            try
            {
                // Parse failures are logged and swallowed here too, and they end the call at the
                // null check below.
                musicAndVideoInfo = SerializableHelper.JsonDerialize<Music_Video_Rootobject>(info);
            }
            catch (System.Exception ex)
            {
                LoggerHelper.Error("MusicAndVideo.ParseJsonInfo, Exeception info:", ex);
                LoggerHelper.Info("MusicAndVideo.ParseJsonInfo, json info = " + info);
            }
            // Unlike the overload above, this goes on when only the requested section exists.
            if (musicAndVideoInfo == null)
            {
                return;
            }

            // Only one section is read per call, and every category's items go into the single
            // items list.
            switch (restoreOptionType)
            {
                // This case repeats the music path of the overload above. Playlists are rebuilt
                // for this call, and only entries with media_type 1 are kept.
                case RestoreOptionType.Music:
                    if (musicAndVideoInfo.musics != null && musicAndVideoInfo.musics.music_file_path != null)
                    {
                        // This list stays null when PlayListInfo is absent, so the tracks then get
                        // no playlist links.
                        List<DeviceMediaPlaylist> playlists = null;
                        if (musicAndVideoInfo.musics.PlayListInfo != null)
                        {
                            playlists = new List<DeviceMediaPlaylist>();
                            foreach (PlaylistinfoV2 p in musicAndVideoInfo.musics.PlayListInfo)
                            {
                                if (p == null)
                                {
                                    continue;
                                }
                                DeviceMediaPlaylist playlist = new DeviceMediaPlaylist();
                                playlist.Name = p.Title;
                                try
                                {
                                    playlist.Id = p.ID;
                                }
                                catch { }
                                try
                                {
                                    playlist.Index = p.IndexValue;
                                }
                                catch { }
                                try
                                {
                                    playlist.Total = p.Total;
                                }
                                catch { }
                                playlist.Medias = null;
                                playlists.Add(playlist);
                            }
                        }
                        foreach (string file in musicAndVideoInfo.musics.music_file_path)
                        {
                            if (string.IsNullOrEmpty(file))
                            {
                                continue;
                            }

                            MusicInfoV2[] fileInfo = SerializableHelper.JsonFileDerialize<MusicInfoV2[]>(file);
                            if (fileInfo == null)
                            {
                                continue;
                            }

                            foreach (MusicInfoV2 m in fileInfo)
                            {
                                if (m == null || !File.Exists(m.FileFullPath) || 1 != m.media_type)
                                {
                                    continue;
                                }
                                DeviceMediaItem item = ConvertMusic(m, playlists);
                                if (item == null)
                                {
                                    continue;
                                }
                                items.Add(new BackupMediaInfo() { Info = item });
                            }
                        }
                    }
                    break;
                // Unlike the two-list overload, videos here land in items.
                case RestoreOptionType.Video:
                    if (musicAndVideoInfo.videos != null && musicAndVideoInfo.videos.video_file_path != null)
                    {
                        foreach (string file in musicAndVideoInfo.videos.video_file_path)
                        {
                            if (string.IsNullOrEmpty(file))
                            {
                                continue;
                            }

                            VideoInfoV2[] fileInfo = SerializableHelper.JsonFileDerialize<VideoInfoV2[]>(file);
                            if (fileInfo == null)
                            {
                                continue;
                            }

                            foreach (VideoInfoV2 v in fileInfo)
                            {
                                // Entries whose file is missing on disk are skipped before any
                                // conversion or probe.
                                if (v == null || !File.Exists(v.FileFullPath))
                                {
                                    continue;
                                }
                                DeviceMediaItem item = ConvertVideo(v);
                                if (item == null)
                                {
                                    continue;
                                }
                                items.Add(new BackupMediaInfo() { Info = item });
                            }
                        }
                    }
                    break;

                // Audiobooks are read the same way as in the overload above, and each one is
                // marked AudioBook by ConvertAudiobook.
                case RestoreOptionType.AudioBook:
                    if (musicAndVideoInfo.audiobook != null && musicAndVideoInfo.audiobook.audiobook_file_path != null)
                    {
                        foreach (string file in musicAndVideoInfo.audiobook.audiobook_file_path)
                        {
                            if (string.IsNullOrEmpty(file))
                            {
                                continue;
                            }

                            AudioBookInfo[] fileInfo = SerializableHelper.JsonFileDerialize<AudioBookInfo[]>(file);
                            if (fileInfo == null)
                            {
                                continue;
                            }

                            foreach (AudioBookInfo v in fileInfo)
                            {
                                if (v == null || !File.Exists(v.FileFullPath))
                                {
                                    continue;
                                }
                                DeviceMediaItem item = ConvertAudiobook(v);
                                if (item == null)
                                {
                                    continue;
                                }
                                items.Add(new BackupMediaInfo() { Info = item });
                            }
                        }
                    }
                    break;
                // Podcasts of either kind are collected here. An item whose type is neither Video
                // nor Podcasts would be dropped, but ConvertPodcasts sets only those two.
                case RestoreOptionType.Podcasts:
                    if (musicAndVideoInfo.podcasts != null && musicAndVideoInfo.podcasts.podcasts_file_path != null)
                    {
                        foreach (string file in musicAndVideoInfo.podcasts.podcasts_file_path)
                        {
                            if (string.IsNullOrEmpty(file))
                            {
                                continue;
                            }

                            PodcastsInfo[] fileInfo = SerializableHelper.JsonFileDerialize<PodcastsInfo[]>(file);
                            if (fileInfo == null)
                            {
                                continue;
                            }

                            foreach (PodcastsInfo v in fileInfo)
                            {
                                if (v == null || !File.Exists(v.FileFullPath))
                                {
                                    continue;
                                }
                                DeviceMediaItem item = ConvertPodcasts(v);
                                if (item == null)
                                {
                                    continue;
                                }
                                // Both branches add to the same list here, so video and audio
                                // podcasts are not separated.
                                if (item.MediaType == DeviceMediaType.Video)
                                {
                                    items.Add(new BackupMediaInfo() { Info = item });
                                }
                                else if (item.MediaType == DeviceMediaType.Podcasts)
                                {
                                    items.Add(new BackupMediaInfo() { Info = item });
                                }
                            }
                        }
                    }
                    break;
                // Other option types leave items unchanged.
                default:
                    break;
            }
        }

        /// <summary>
        /// Convert music
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private DeviceMediaItem ConvertMusic(MusicInfoV2 data, List<DeviceMediaPlaylist> playlists)
        {
            // A null entry gives null, which callers treat as "skip".
            if (data == null)
            {
                return null;
            }
            // Starts from the media manager's probe of the file. That probe returns null if the
            // context or manager is missing, or if the file is absent, and an empty item is used
            // instead.
            DeviceMediaItem apiInfo = GetMediaInfo(data.FileFullPath, data.media_type) ?? new DeviceMediaItem();
            // These index values replace any the probe set for the same fields.
            apiInfo.Id = data.ID;
            apiInfo.Artist = data.Artist;
            apiInfo.Album = data.Album;
            apiInfo.Title = data.title;
            apiInfo.FilePath = data.FileFullPath;
            apiInfo.FileExtend = data.FileExtendName;
            // The index values overwrite whatever the probe filled in.
            apiInfo.FileSize = (long)data.size;
            apiInfo.TimeLen = data.Duration;
            // Callers pass only entries with media_type 1, so this cast always receives 1.
            apiInfo.MediaType = (DeviceMediaType)data.media_type;
            // Playlist IDs without a matching playlist are dropped silently. The list stays empty
            // when none match.
            if (data.PlayListID != null && playlists != null)
            {
                // A new list is assigned whenever both inputs are present, which replaces any
                // Playlists value from the probe.
                apiInfo.Playlists = new List<DeviceMediaPlaylist>();
                foreach (long p in data.PlayListID)
                {
                    // Find returns the first playlist with that ID, so duplicate playlist IDs
                    // always resolve to the earliest one. A track that lists the same ID twice
                    // gets that playlist twice.
                    DeviceMediaPlaylist playlist = playlists.Find(x => x.Id == p);
                    if (playlist != null)
                    {
                        apiInfo.Playlists.Add(playlist);
                    }
                }
            }

            return apiInfo;
        }

        /// <summary>
        /// Convert video
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private DeviceMediaItem ConvertVideo(VideoInfoV2 data)
        {
            // A null entry gives null, which callers skip.
            if (data == null)
            {
                return null;
            }

            // The raw media_type from the index is handed to the probe unchanged.
            DeviceMediaItem apiInfo = GetMediaInfo(data.FileFullPath, data.media_type) ?? new DeviceMediaItem();
            // Artist and Album are not set from the index, so they keep whatever values the probe
            // filled.
            apiInfo.Title = data.title;
            apiInfo.FilePath = data.FileFullPath;
            // The leading dot is removed, so ".mp4" becomes "mp4".
            apiInfo.FileExtend = !string.IsNullOrEmpty(data.FileExtendName)? data.FileExtendName.Trim('.'):null;
            // Size, duration, type and ID from the index overwrite the probe's values, as in
            // ConvertMusic.
            apiInfo.FileSize = data.size;
            apiInfo.TimeLen = data.Duration;
            apiInfo.MediaType = (DeviceMediaType)data.media_type;
            apiInfo.Id = data.ID;

            return apiInfo;
        }
        /// <summary>
        /// Works like ConvertVideo, except that the final media type is fixed rather than taken
        /// from the entry.
        /// </summary>
        private DeviceMediaItem ConvertAudiobook(AudioBookInfo data)
        {
            if (data == null)
            {
                return null;
            }

            // The probe still receives the entry's own media_type, even though the result is
            // relabelled as an audiobook below.
            DeviceMediaItem apiInfo = GetMediaInfo(data.FileFullPath,data.media_type) ?? new DeviceMediaItem();
            apiInfo.Title = data.title;
            apiInfo.FilePath = data.FileFullPath;
            // A leading dot is removed, and an empty or null extension from the index sets
            // FileExtend to null, which overrides any extension the probe found.
            apiInfo.FileExtend = !string.IsNullOrEmpty(data.FileExtendName) ? data.FileExtendName.Trim('.') : null;
            apiInfo.FileSize = data.size;
            apiInfo.TimeLen = data.Duration;
            // Always marked as an audiobook, whatever media_type holds.
            apiInfo.MediaType = DeviceMediaType.AudioBook;
            apiInfo.Id = data.ID;

            return apiInfo;
        }
        /// <summary>
        /// Works like ConvertVideo, but it maps media_type to one of two fixed types, which decides
        /// which list the caller fills.
        /// </summary>
        private DeviceMediaItem ConvertPodcasts(PodcastsInfo data)
        {
            if (data == null)
            {
                return null;
            }

            // The probe gets the raw media_type, so its result may differ from the type chosen
            // below.
            DeviceMediaItem apiInfo = GetMediaInfo(data.FileFullPath, data.media_type) ?? new DeviceMediaItem();
            apiInfo.Title = data.title;
            apiInfo.FilePath = data.FileFullPath;
            // As in the other converters, an empty extension in the index clears the probe's
            // extension to null.
            apiInfo.FileExtend = !string.IsNullOrEmpty(data.FileExtendName) ? data.FileExtendName.Trim('.') : null;
            apiInfo.FileSize = data.size;
            apiInfo.TimeLen = data.Duration;
            // media_type 6 marks an audio podcast, and any other value is treated as video.
            if (data.media_type == 6)
            {
                apiInfo.MediaType = DeviceMediaType.Podcasts;
            }
            else
            {
                apiInfo.MediaType = DeviceMediaType.Video;
            }

            // The ID is set last, and it overwrites any ID the probe filled in.
            apiInfo.Id = data.ID;
            return apiInfo;
        }

        /// <summary>
        /// Asks the device media manager to fill metadata for a local file. It returns null when
        /// the context, file or manager is unavailable. It returns the default or partly filled
        /// item when the probe fails or throws.
        /// </summary>
        private DeviceMediaItem GetMediaInfo(string file,int mediaType)
        {
            // The item is created before the try block, so after a failed or throwing probe, the
            // caller gets this item with whatever fields were filled so far.
            DeviceMediaItem info = new DeviceMediaItem();
            try
            {
                // Exceptions from the IoC lookup or the manager are caught below. In that case,
                // the default item is returned instead of null.
                ApplicationContext context = IoC.Get<ApplicationContext>();
                // A null return here makes each converter start from a fresh empty
                // DeviceMediaItem.
                if (context == null || string.IsNullOrEmpty(file) || !File.Exists(file))
                {
                    return null;
                }

                IDeviceMediaManager manager = context.GetDeviceMediaManager();
                if (manager == null)
                {
                    return null;
                }
                // info is passed by ref, so the manager may fill it or replace it. A false result
                // skips the extension fallback, but info is still returned at the end.
                if (manager.GetMediaInfo((int)mediaType, file, ref info))
                {
                    // When the probe gives no extension, the file's own extension is used, in
                    // upper case without the dot. For example, "a.m4a" gives "M4A".
                    if (string.IsNullOrWhiteSpace(info.FileExtend))
                    {
                        // Path.GetExtension gives an empty string when there is no extension and
                        // "." for a name ending in a dot. The length check below rejects both.
                        string extend =  Path.GetExtension(file);
                        if (!string.IsNullOrWhiteSpace(extend) && extend.Length > 1)
                        {
                            // Only the part after the dot is kept. For example, ".mp3" has length
                            // 4, and Substring(1, 3) gives "mp3", which becomes "MP3".
                            info.FileExtend = extend.Substring(1, extend.Length - 1).ToUpper();
                        }
                    }
                    // On success the probe's item goes back to the converter, which then
                    // overwrites many of its fields.
                    return info;
                }
            }
            catch
            {
            }
            // The probe reported failure or threw, so the caller gets the item in whatever state
            // the manager left it.
            return info;
        }
        #endregion //Parse phone music and video info
    }
}
