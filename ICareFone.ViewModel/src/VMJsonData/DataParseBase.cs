/*
 * Shared base for parsers that turn backup JSON into selectable items. Subclasses override
 * ParseJsonInfo and use the protected helpers to deserialize media lists, turn each Media_File
 * into an app-file or attachment wrapper, and map numeric codes or file extensions to enum values.
 * One static media analyzer is shared by all instances and supplies video durations. The helpers
 * return null for null input or missing files instead of throwing.
 */
using ICareFone.ViewModel.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICareFone.ViewModel.VMDataModels.BackupDataModels;
using TS.Foundation.Data.Contact;
using TS.Common.Helper;
using TS.Foundation.Helper;
using TS.Foundation.Data;
using TS.Foundation.Data.Message;
using TS.Foundation.Data.Attachment;
using TS.Foundation.Data.AppFile;

namespace ICareFone.ViewModel.VMJsonData
{
    public abstract class DataParseBase
    {
        /// <summary>
        /// Resolved once from the IoC container when the type is initialized; when it is null,
        /// video entries get no Duration.
        /// </summary>
        private static TS.Foundation.IMediaAnalysizer _MediaAnalysizer = TS.Common.Helper.IoC.Get<TS.Service.ApplicationContext>().GetMediaAnalysizer();
        /// <summary>
        /// The default does nothing and leaves items unchanged; subclasses override the overload
        /// they need.
        /// </summary>
        public virtual void ParseJsonInfo(string info, List<ISelectableItem> items)
        {

        }

        /// <summary>
        /// Two-list variant for parsers that split messages and attachments; the base version also
        /// does nothing.
        /// </summary>
        public virtual void ParseJsonInfo(string info, List<ISelectableItem> items, List<ISelectableItem> attachmentItems)
        {

        }

        /// <summary>
        /// Returns the media_file array from the JSON, or null when the input is empty, fails to
        /// deserialize or has no media_file. A parse failure is logged with the raw JSON instead of
        /// being thrown.
        /// </summary>
        protected Media_File[] ParseMedia(string info)
        {
            if (string.IsNullOrEmpty(info))
            {
                return null;
            }
            MediaCallBackJsonInfo jsoninfo = null;
            try
            {
                jsoninfo = info.JsonDerialize<MediaCallBackJsonInfo>();
            }
            catch (Exception exp)
            {
                LoggerHelper.Error("DataParseBase.ParseMedia, Exeception info:", exp);
                LoggerHelper.Info("DataParseBase.ParseMedia, json info = " + info);
            }
            if (jsoninfo != null && jsoninfo.media_file != null)
            {
                return jsoninfo.media_file;
            }
            return null;
        }

        /// <summary>
        /// Lets the catch blocks below also catch corrupted-state exceptions on .NET Framework.
        /// Fields that fail to set keep their defaults, and a wrapper is still returned for any
        /// non-null media.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected BackupAppFileInfo ConvertAppFileInfo(Media_File media)
        {
            if (media == null)
            {
                return null;
            }
            AppFileInfo info = new AppFileInfo();
            try
            {
                info.LocalPath = media.backup_path;
                info.AppDomainName = media.type;
                info.FileType = ConvertFileType(media.media_type);
                info.Title = DiskHelper.GetFileName(media.relative_path, '_');
                //获取文件大小 byte
                info.Size = ICareFone.ViewModel.Helpers.DirectoryHelper.GetFileSize(info.LocalPath);
            }
            catch { }
            BackupAppFileInfo wrapper = new BackupAppFileInfo { Info = info };          

            if (info.FileType == TS.Foundation.Data.AppFile.AppFileType.Video && _MediaAnalysizer != null)
            {
                    try
                    {
                        long duration = _MediaAnalysizer.GetMediaDuration(info.LocalPath);
                        // The analyzer value is divided by one million, then formatted as hh:mm:ss
                        // with truncating integer division; for example 3725 gives 01:02:05.
                        duration = duration / 1000 / 1000;
                        wrapper.Duration = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)(duration / 3600),
                            (int)((duration % 3600) / 60), (int)(duration % 60));
                    }
                    catch (Exception ex)
                    {
                        LoggerHelper.Error("ConvertAppFileInfo Exception :", ex);
                    }
            }
            return wrapper;
        }

        /// <summary>
        /// Only codes 0 and 2 are recognized; every other code, including 1, becomes Other.
        /// </summary>
        protected AppFileType ConvertFileType(int media_type)
        {
            if (media_type == 0)
            {
                return AppFileType.Image;
            }
            else if (media_type == 2)
            {
                return AppFileType.Video;
            }
            return AppFileType.Other;
        }

        /// <summary>
        /// Same numbering as ConvertFileType, but unknown codes fall back to TXT rather than Other.
        /// </summary>
        protected AttachmentType ConvertAttachmentType(int media_type)
        {
            if (media_type == 0)
            {
                return AttachmentType.Image;
            }
            else if (media_type == 2)
            {
                return AttachmentType.Video;
            }
            return AttachmentType.TXT;
        }

        /// <summary>
        /// Returns null when media is null or backup_path does not exist. Otherwise Name and Type
        /// come from relative_path, while Path and Size come from the backup file.
        /// </summary>
        protected AttachmentInfoWrapper ConvertAttachment(Media_File media)
        {
            if (media == null)
            {
                return null;
            }
            if (!File.Exists(media.backup_path))
            {
                return null;
            }
            AttachmentInfoWrapper wrapper = new AttachmentInfoWrapper();
            try
            {
                // For example, a relative path ending in IMG_1.JPG gives Name IMG_1.JPG and
                // extension jpg, hence Image. A failure here leaves Name and Type at their
                // defaults.
                FileInfo fi = new FileInfo(media.relative_path);
                wrapper.Name = fi.Name;
                //获取附件后缀 jpg、png、amr、mp4、mov……
                wrapper.Type = ParseAttachmentType(fi.Extension.Trim(new char[] { '.' }).ToLower());
            }
            catch { }

            wrapper.Path = media.backup_path;
            try
            {
                FileInfo fi = new FileInfo(media.backup_path);
                wrapper.Size = fi.Length;
            }
            catch { }
            return wrapper;
        }

        /// <summary>
        /// Classifies by substring match on the lowercased input, testing groups in order and
        /// returning the first hit, so whole names or paths work as well as bare extensions. For
        /// example, docx matches Word through doc, and an unmatched or empty input gives Other.
        /// </summary>
        protected TS.Foundation.Data.Attachment.AttachmentType ParseAttachmentType(string pathOrName)
        {
            AttachmentType type = AttachmentType.Other;

            if (string.IsNullOrEmpty(pathOrName))
            {
                return type;
            }

            string name = pathOrName.ToLower();

            if (name.Contains("png") || name.Contains("jpg") || name.Contains("bmp") || name.Contains("gif") || name.Contains("tiff")
                    || name.Contains("thumb") || name.Contains("svg") || name.Contains("jpeg") || name.Contains("heic"))
            {
                return AttachmentType.Image;
            }
            else if (name.Contains("mov") || name.Contains("mp4") || name.Contains("3gp") || name.Contains("m4v"))
            {
                return AttachmentType.Video;
            }
            else if (name.Contains("mp3") || name.Contains("amr") || name.Contains("aac"))
            {
                return AttachmentType.Audio;
            }
            else if (name.Contains("txt") || name.Contains("epub"))
            {
                return AttachmentType.TXT;
            }
            else if (name.Contains("doc") || name.Contains("docx"))
            {
                return AttachmentType.Word;
            }
            else if (name.Contains("ppt") || name.Contains("pptx"))
            {
                return AttachmentType.PPT;
            }
            else if (name.Contains("xls") || name.Contains("xlsx"))
            {
                return AttachmentType.Excel;
            }
            else if (name.Contains("pdf"))
            {
                return AttachmentType.PDF;
            }
            return type;
        }

        /// <summary>
        /// Codes outside 0 to 32 yield -1 cast to the enum. Codes 0 through 4 map to Text, Image,
        /// Video, Audio and Other, and 5 through 32 give IgnoreUnkownType.
        /// </summary>
        protected virtual MessageContentType ConvertMessageType(int type)
        {
            if (type < 0 || type > 32)
            {
                return (MessageContentType)(-1);
            }
            if (type == 0)
            {
                return MessageContentType.Text;
            }
            else if (type == 1)
            {
                return MessageContentType.Image;
            }
            else if (type == 2)
            {
                return MessageContentType.Video;
            }
            else if (type == 3)
            {
                return MessageContentType.Audio;
            }
            else if (type == 4)
            {
                return MessageContentType.Other;
            }
            return MessageContentType.IgnoreUnkownType;
        }
    }
}
