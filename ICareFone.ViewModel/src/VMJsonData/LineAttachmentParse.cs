/*
 * Deserializes a Line media JSON string into MediaCallBackJsonInfo and appends one
 * BackupAttachmentInfo to the caller's list for each usable media_file entry. An empty string, a
 * deserialization failure (logged together with the raw JSON) or a null media_file list leaves the
 * list unchanged. Each surviving entry goes through the inherited ConvertAttachment, and a null
 * result from it is dropped.
 */
using ICareFone.ViewModel.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using ICareFone.ViewModel.VMDataModels.BackupDataModels;
using TS.Foundation.Data;
using TS.Foundation.Data.Contact;
using TS.Foundation.Data.AppFile;
using TS.Common.Helper;
using TS.Foundation.Data.Message;
using TS.Foundation.Data.Attachment;
using TS.Foundation.Helper;

namespace ICareFone.ViewModel.VMJsonData
{
    /// <summary>
    /// Turns the Line media JSON into attachment items; entries whose backup file is missing are
    /// skipped.
    /// </summary>
    public class LineAttachmentParse: DataParseBase
    {
        public override void ParseJsonInfo(string info, List<ISelectableItem> items)
        {
            if (string.IsNullOrEmpty(info))
            {
                return;
            }
            MediaCallBackJsonInfo mediaJsonInfo = null;
            // Exceptions are caught and logged here rather than thrown, so mediaJsonInfo stays
            // null and the method returns below without adding anything.
            try
            {
                mediaJsonInfo = info.JsonDerialize<MediaCallBackJsonInfo>();
            }
            catch (Exception exp)
            {
                LoggerHelper.Error("LineAttachmentParse.ParseJsonInfo, Exeception info:", exp);
                // The whole raw payload goes to the Info log, so a large media list produces a
                // large log entry.
                LoggerHelper.Info("LineAttachmentParse.ParseJsonInfo, json info = " + info);
            }
            if (mediaJsonInfo == null)
            {
                return;
            }
            if (mediaJsonInfo.media_file != null)
            {
                foreach (Media_File media in mediaJsonInfo.media_file)
                {
                    // ConvertAttachment also checks the file, so this check only avoids the call.
                    if (media == null || !File.Exists(media.backup_path))
                    {
                        continue;
                    }
                    AttachmentInfoWrapper wrapper = ConvertAttachment(media);
                    // Items are only appended; entries already in the caller's list are kept, and
                    // calling twice with the same JSON adds duplicates.
                    if (wrapper != null)
                        items.Add(new BackupAttachmentInfo(){Info = wrapper});
                }
            }
        }
    }
}
