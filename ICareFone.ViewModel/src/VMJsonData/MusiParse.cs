/*
 * Turns a music-backup JSON index into a list of media items sorted by duration. ParseJsonInfo
 * deserializes the index, reads every track file it lists, passes each track whose audio file
 * exists to ConvertMusic, and adds the result wrapped in BackupMediaInfo. ConvertMusic copies the
 * text fields and parses the numeric ones, tolerating bad values one field at a time.
 */
using ICareFone.ViewModel.VMDataModels.BackupDataModels;
using System;
using System.Collections.Generic;
using System.IO;
using TS.Foundation.Data;
using TS.Foundation.Data.Media;
using TS.Foundation.Helper;


namespace ICareFone.ViewModel.VMJsonData
{
    public class MusiParse : DataParseBase
    {
        #region Parse phone music info
        /// <summary>
        /// Parse json info
        /// </summary>
        /// <param name="info"></param>
        /// <param name="items"></param>
        public override void ParseJsonInfo(string info, List<ISelectableItem> items)
        {
            // A null or empty index leaves the list untouched and unsorted.
            if (string.IsNullOrEmpty(info))
            {
                return;
            }

            Music_Rootobject musicInfo = null;
            // A parse failure is logged with the raw JSON and leaves musicInfo null, which ends
            // the method at the next check.
            try
            {
                musicInfo = SerializableHelper.JsonDerialize<Music_Rootobject>(info);
            }
            catch (System.Exception ex)
            {
                LoggerHelper.Error("MusiParse.ParseJsonInfo, Exeception info:", ex);
                LoggerHelper.Info("MusiParse.ParseJsonInfo, json info = " + info);
            }
            if (musicInfo == null || musicInfo.music_file_path == null)
            {
                return;
            }

            foreach (string file in musicInfo.music_file_path)
            {
                if (string.IsNullOrEmpty(file))
                {
                    continue;
                }

                // Each listed file is read as an array of track records; a file that yields null
                // is skipped.
                MusicInfo[] fileInfo = SerializableHelper.JsonFileDerialize<MusicInfo[]>(file);
                if (fileInfo == null)
                {
                    continue;
                }

                foreach (MusicInfo m in fileInfo)
                {
                    // Tracks whose audio file is missing from disk are not listed.
                    if (m == null || !File.Exists(m.Filename))
                    {
                        continue;
                    }
                    DeviceMediaItem item = ConvertMusic(m);
                    if (item == null)
                    {
                        continue;
                    }
                    items.Add(new BackupMediaInfo() { Info = item });
                }
            }

            // The sort covers the whole list, including items that were in it before this call.
            // The negated comparison orders by Duration from longest to shortest, for example 300
            // before 120.
            if (items.Count > 1)
            {
                items.Sort(delegate(ISelectableItem x, ISelectableItem y)
                {
                    return -(x as BackupMediaInfo).Duration.CompareTo((y as BackupMediaInfo).Duration);
                });
            }
        }

        /// <summary>
        /// Convert music
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private DeviceMediaItem ConvertMusic(MusicInfo data)
        {
            if (data == null)
            {
                return null;
            }

            // Each numeric field is parsed in its own try block, so a missing or malformed value
            // leaves that property at its default while the rest are still filled. For example,
            // Size "abc" leaves FileSize unset, but Duration "215.5" still gives TimeLen 215.5.
            DeviceMediaItem apiInfo = new DeviceMediaItem();
            try
            {
                apiInfo.Id = long.Parse(data.ID);
            }
            catch
            { }

            apiInfo.Artist = data.Artist;
            apiInfo.Album = data.Album;
            apiInfo.Title = data.Title;
            apiInfo.FilePath = data.Filename;
            apiInfo.FileExtend = data.FileExtendName;
            try
            {
                apiInfo.FileSize = long.Parse(data.Size);
            }
            catch
            { }
            try
            {
                // Duration uses invariant culture, so a dot decimal parses the same on every
                // locale; ID and Size use the current culture.
                apiInfo.TimeLen = double.Parse(data.Duration, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            { }
            
            try
            {
                // The integer is cast to DeviceMediaType without a range check, so a number with
                // no named member is kept as is.
                apiInfo.MediaType = (DeviceMediaType)int.Parse(data.MediaType);
            }
            catch
            { }

            return apiInfo;
        }
        #endregion //Parse phone music info
    }
}
