/*
 * Deserializes a voice memo JSON string and appends one BackupVoicememoInfo per usable entry to
 * the caller's list. ParseJsonInfo drops entries tagged "deleted", and ConvertJsonItem drops
 * entries whose backup file is missing. ConvertJsonItem then builds a VoiceInfoWrapper from the
 * entry's timestamp, duration, label and backup path. Empty input or JSON that fails to parse adds
 * nothing; a parse failure is only logged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.VMDataModels.BackupDataModels;
using TS.Foundation.Data;
using TS.Foundation.Data.Voice;
using TS.Foundation.Helper;

namespace ICareFone.ViewModel.VMJsonData
{
    /// <summary>
    /// Adds one BackupVoicememoInfo for each voice memo whose backup file exists, skipping entries
    /// tagged "deleted" in any letter case.
    /// </summary>
    public class VoicememoParse : DataParseBase
    {
        /// <summary>
        /// Adds to the end of items without clearing it, so anything already in the list stays
        /// ahead of the new entries.
        /// </summary>
        public override void ParseJsonInfo(string info, List<ISelectableItem> items)
        {
            if (string.IsNullOrEmpty(info))
            {
                return;
            }

            VoiceMemoCallBackJsonInfo root = null;

            try
            {
                // If deserialization throws, the error and the full input are logged, and root
                // stays null so the loop below is skipped.
                root = SerializableHelper.JsonDerialize<VoiceMemoCallBackJsonInfo>(info);
            }
            catch (Exception e)
            {
                LoggerHelper.Error("VoicememoParse.ParseJsonInfo, Exeception info:", e);
                LoggerHelper.Info("VoicememoParse.ParseJsonInfo, json info = " + info);
            }

            if (root != null && root.voice_memos_items != null)
            {
                foreach (var jsonItem in root.voice_memos_items)
                {
                    // The null-conditional chain turns a null entry or null tag into a comparison
                    // against null, which is false. Such entries are not skipped here, and
                    // ConvertJsonItem then returns null for a null entry.
                    if (jsonItem?.tag?.ToLower() == "deleted")
                        continue;
                    
                    VoiceInfoWrapper voiceInfo = ConvertJsonItem(jsonItem);
                    ISelectableItem selectableItem;

                    if (voiceInfo != null)
                    {
                        selectableItem = new BackupVoicememoInfo { Info = voiceInfo };
                        items.Add(selectableItem);
                    }
                }
            }
        }

        private VoiceInfoWrapper ConvertJsonItem(Voice_Memos_Items jsonItem)
        {
            // Entries with no backup path, or whose file is missing, produce no item.
            if (jsonItem == null || string.IsNullOrWhiteSpace(jsonItem.media_backup) || !File.Exists(jsonItem.media_backup))
            {
                return null;
            }

            // datetime is a timestamp stored as a double and converted by the helper. Duration
            // drops its fractional part, so 12.9 becomes 12.
            var voiceInfo = new VoiceInfoWrapper
                            {
								Date = TimeHelper.DoubleTimeStampToDateTime(jsonItem.datetime),
                                Duration = (int)jsonItem.duration,
                                Name = jsonItem.label,

                            };

            // The backup path is used both for the size lookup and as the playable Path, so both
            // refer to the file checked above.
            string path = jsonItem.media_backup;

            voiceInfo.Size = DirectoryHelper.GetFileSize(path);
            
            voiceInfo.Path = path;

            return voiceInfo;
        }

        /// <summary>
        /// Shape of the top-level JSON object, whose voice_memos_items array feeds the loop in
        /// ParseJsonInfo.
        /// </summary>
        public class VoiceMemoCallBackJsonInfo
        {

            public int size { get; set; }

            public Voice_Memos_Items[] voice_memos_items { get; set; }
        }

        public class Voice_Memos_Items
        {
            public double datetime { get; set; }

            public float duration { get; set; }

            public string label { get; set; }

            public string media_backup { get; set; }

            public string media_path { get; set; }

            public string tag { get; set; }

            public string unique_id { get; set; }
        }
    }
}
