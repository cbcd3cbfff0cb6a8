/*
 * Turns a JSON callback that lists backed-up Viber attachments into file entries appended to the
 * caller's list. ParseJsonInfo deserializes the text and keeps only entries whose backup_path
 * names an existing file. ConvertViberAttachment maps each kept entry to an AppFileInfo, which is
 * wrapped in a BackupAppFileInfo and appended in JSON order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.VMDataModels;
using ICareFone.ViewModel.VMDataModels.BackupDataModels;
using TS.Foundation.Data;
using TS.Foundation.Data.AppFile;
using TS.Foundation.Data.Message;
using TS.Foundation.Helper;

namespace ICareFone.ViewModel.VMJsonData
{
    public class ViberAttachmentParse : DataParseBase
    {
        public override void ParseJsonInfo(string info, List<ISelectableItem> items)
        {
            if (string.IsNullOrEmpty(info))
            {
                return;
            }

            MediaCallBackJsonInfo root = null;

            try
            {
                // A deserialization exception is logged with the raw JSON and leaves root null, so
                // the method returns with nothing added.
                root = SerializableHelper.JsonDerialize<MediaCallBackJsonInfo>(info);
            }
            catch (Exception e)
            {
                LoggerHelper.Error("ViberAttachmentParse.ParseJsonInfo, Exeception info:", e);
                LoggerHelper.Info("ViberAttachmentParse.ParseJsonInfo, json info = " + info);
            }

            if (root == null)
            {
                return;
            }

            if (root.media_file != null)
            {
                foreach (var jsonItem in root.media_file)
                {
                    // Null entries and entries whose backup file is missing are skipped, so every
                    // added attachment has a file on disk.
                    if (jsonItem != null
                        && File.Exists(jsonItem.backup_path))
                    {
                        var mediaInfo = ConvertViberAttachment(jsonItem);

                        ISelectableItem selectableItem;

                        if (mediaInfo != null)
                        {
                            selectableItem = new BackupAppFileInfo { Info = mediaInfo };
                            items.Add(selectableItem);
                        }
                    }
                }
            }
        }

        private AppFileInfo ConvertViberAttachment(Media_File data)
        {
            if (data == null)
            {
                return null;
            }

            var appFileInfo = new AppFileInfo();
 
            appFileInfo.AppDomainName = data.type;

            try
            {
                // Title is the last segment of relative_path, e.g. Media/photo.jpg gives
                // photo.jpg; a null or invalid path throws, and Title stays unset.
                FileInfo originalFileInfo = new FileInfo(data.relative_path);
                appFileInfo.Title = originalFileInfo.Name;
            }catch{
            }
            appFileInfo.LocalPath = data.backup_path;

            appFileInfo.FileType = ConvertFileType(data.media_type);

            try
            {
                // Size is the length of the backup copy, not the original; any I/O error leaves
                // Size at its default.
                FileInfo currentFileInfo = new FileInfo(data.backup_path);
                appFileInfo.Size = currentFileInfo.Length;
            }
            catch
            { 
            }

            appFileInfo.ApplicationName = data.type;
            return appFileInfo;
        }
    }
}
