/*
 * Collects backed-up videos from a JSON summary whose video_file_path entries name further JSON
 * files, each holding an array of MusicInfo records. ParseJsonInfo keeps records whose Filename
 * exists on disk and converts each through ConvertMusic into a DeviceMediaItem wrapped in a
 * BackupMediaInfo. It then sorts the caller's whole list by Duration, longest first. The remaining
 * classes describe the summary's JSON shape.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ICareFone.ViewModel.VMDataModels;
using ICareFone.ViewModel.VMDataModels.BackupDataModels;
using TS.Foundation;
using TS.Foundation.Data;
using TS.Foundation.Data.Media;
using TS.Foundation.Helper;

namespace ICareFone.ViewModel.VMJsonData
{
    public class VideoParse : DataParseBase
    {
        public override void ParseJsonInfo(string info, List<ISelectableItem> items)
        {
            if (string.IsNullOrEmpty(info))
            {
                return;
            }

            Video_Rootobject root = null;

            try
            {
                // Bad JSON is logged with the raw text and leaves root null, so nothing is added
                // or sorted.
                root = SerializableHelper.JsonDerialize<Video_Rootobject>(info);
            }
            catch (Exception e)
            {
                LoggerHelper.Error("VideoParse.ParseJsonInfo, Exeception info:", e);
                LoggerHelper.Info("VideoParse.ParseJsonInfo, json info = " + info);
            }

            if (root == null || root.video_file_path == null)
            {
                return;
            }
            
            foreach (var filePath in root.video_file_path)
            {
                if (string.IsNullOrEmpty(filePath))
                    continue;

                // Each listed path is read as its own JSON file; a null result skips that file.
                MusicInfo[] videos = SerializableHelper.JsonFileDerialize<MusicInfo[]>(filePath);

                if (videos != null)
                {
                    foreach (var jsonItem in videos)
                    {
                        if (jsonItem != null)
                        {
                            // Records whose video file is absent from disk are skipped before
                            // conversion.
                            if (!File.Exists(jsonItem.Filename)) continue;
                            DeviceMediaItem mediaItem = ConvertMusic(jsonItem);

                            if (mediaItem != null)
                            {
                                items.Add(new BackupMediaInfo { Info = mediaItem });
                            }
                        }
                    }
                }
            }

            // The sort covers every item in the list, including any added before this call.
            // Negating CompareTo reverses the order, so durations 30 and 120 end up as 120 then
            // 30.
            if (items.Count > 1)
            {
                items.Sort((x, y) =>
                {
                    return -(x as BackupMediaInfo).Duration.CompareTo((y as BackupMediaInfo).Duration);
                }
                     );

            }
        }

        private DeviceMediaItem ConvertMusic(MusicInfo data)
        {
            if (data == null)
            {
                return null;
            }

            var mediaItem = new DeviceMediaItem();

            try
            {
                // Each numeric field is parsed in its own try, so one bad or null value leaves
                // only that field at its default.
                mediaItem.Id = long.Parse(data.ID);
            }
            catch
            { 
            }
            mediaItem.Artist = data.Artist;

            mediaItem.Album = data.Album;

            mediaItem.Title = data.Title;

            mediaItem.FilePath = data.Filename;

            // Dots are trimmed from both ends, so ".mp4" becomes "mp4"; null or empty gives null.
            mediaItem.FileExtend = string.IsNullOrEmpty(data.FileExtendName) ? null : data.FileExtendName.Trim(new char[]{'.'});
            
            try
            {
                mediaItem.FileSize = long.Parse(data.Size);
            }
            catch
            { 
            }

            try
            {
                // Invariant culture makes "12.5" parse as 12.5 regardless of the system's decimal
                // separator.
                mediaItem.TimeLen = double.Parse(data.Duration, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            { 
            }
            try
            {
                // The parsed integer is cast directly to DeviceMediaType.
                mediaItem.MediaType = (DeviceMediaType)(int.Parse(data.MediaType));
            }
            catch
            { 
            }

            return mediaItem;
        }
    }

    public class Video_Rootobject
    {
        public VideoPlaylistasset[] PlayListAsset
        {
            get;
            set;
        }

        public VideoPlaylistinfo[] PlayListInfo { get; set; }

        /// <summary>
        /// JSON file paths the parser opens, each holding one array of records.
        /// </summary>
        public string[] video_file_path { get; set; }

        public int videos_num { get; set; }
    }

    public class VideoPlaylistasset
    {
        public string MediaID { get; set; }

        public string PlayListID { get; set; }
    }

    public class VideoPlaylistinfo
    {
        public string ID { get; set; }

        public string IndexValue { get; set; }

        public string Title { get; set; }

        public string Total { get; set; }
    }

    public class VideoInfo
    {
        public string Duration { get; set; }

        public string FileExtendName { get; set; }

        public string Filename { get; set; }

        public string ID { get; set; }

        public string MediaType { get; set; }

        public string Size { get; set; }

        public string Title { get; set; }

        public string Album { get; set; }

        public string Artist { get; set; }      
    }
}
