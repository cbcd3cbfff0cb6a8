/*
 * Turns a JSON callback that describes backed-up WhatsApp media into selectable attachment entries
 * appended to the caller's list. JSON that fails to parse is logged with its raw text and yields
 * nothing. Each media file whose backup_path exists on disk is converted and wrapped.
 */
using System;
using System.IO;
using System.Collections.Generic;
using TS.Foundation.Helper;
using TS.Foundation.Data.Attachment;
using TS.Foundation.Data;

namespace ICareFone.ViewModel.VMJsonData
{
    public class WhatsappAttachmentParse : DataParseBase
    {
        public override void ParseJsonInfo(string info, List<ISelectableItem> items)
        {
            if (string.IsNullOrEmpty(info)) return;

            MediaCallBackJsonInfo jsonInfo = null;
            try
            {
                jsonInfo = SerializableHelper.JsonDerialize<MediaCallBackJsonInfo>(info);
            }
            catch (Exception ex)
            {
                LoggerHelper.Error("WhatsappAttachmentParse.ParseJsonInfo, Exeception info:", ex);
                LoggerHelper.Info("WhatsappAttachmentParse.ParseJsonInfo, json info = " + info);
            }

            // A parse failure leaves jsonInfo null, so the method returns after logging without
            // touching items.
            if (jsonInfo == null) return;

            if (jsonInfo.media_file != null)
            {
                foreach (Media_File file in jsonInfo.media_file)
                {
                    // An entry is skipped silently if its backup file is missing or if
                    // ConvertAttachment returns null; the list only grows.
                    if (file != null && File.Exists(file.backup_path))
                    {
                        AttachmentInfoWrapper attachmentInfo = ConvertAttachment(file);
                        if (attachmentInfo != null) 
                        {
                            var jsonMedia = new ICareFone.ViewModel.VMDataModels.BackupDataModels.BackupAttachmentInfo();
                            jsonMedia.Info = attachmentInfo;
                            items.Add(jsonMedia);
                        }
                    }
                }
            }
        }
    }
}
