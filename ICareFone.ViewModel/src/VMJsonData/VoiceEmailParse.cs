/*
 * Groups voicemail entries from a JSON callback into one thread per sender in the caller's list.
 * For each entry, ParseJsonInfo reuses the MessageInfoWrapper of a BackupVoicemailInfo whose Title
 * equals the sender, or creates a new one keyed by the sender's number. ConvertJsonItem turns each
 * entry into an incoming audio message appended to that thread. The whole list is finally sorted
 * by Date, newest first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.VMDataModels.BackupDataModels;
using TS.Foundation.Data;
using TS.Foundation.Data.Message;
using TS.Foundation.Helper;

namespace ICareFone.ViewModel.VMJsonData
{
    public class VoiceEmailParse : DataParseBase
    {
        public override void ParseJsonInfo(string info, List<ISelectableItem> items)
        {
            if (string.IsNullOrEmpty(info))
            {
                return;
            }

            VoiceMailCallBackJsonInfo root = null;

            try
            {
                // Malformed JSON is logged and leaves root null; the list is still sorted below.
                root = SerializableHelper.JsonDerialize<VoiceMailCallBackJsonInfo>(info);
            }
            catch (Exception e)
            {
                LoggerHelper.Error("VoiceEmailParse.ParseJsonInfo, Exeception info:", e);
                LoggerHelper.Info("VoiceEmailParse.ParseJsonInfo, json info = " + info);
            }

            if (root != null && root.voice_mail_items != null)
            {
                foreach (var jsonItem in root.voice_mail_items)
                {
                    //如果存在Voicemail，取出，并且增加message
                    if (jsonItem != null)
                    {
                        MessageInfoWrapper messageInfo = null;

                        // Matching compares Title to the sender string; items of other types give
                        // a null Title here.
                        var item = items.FirstOrDefault(x => (x as BackupVoicemailInfo)?.Title == jsonItem.sender);

                        if (item != null)
                        {
                            messageInfo = (item as BackupVoicemailInfo)?.Info;
                        }
                        else 
                        {                            
                            // A new thread gets its Contents list up front so the add below
                            // succeeds; Phone is the only field set from the entry.
                            messageInfo = new MessageInfoWrapper();
                            messageInfo.Contents = new List<MessageContentWrapper>();
                            messageInfo.Phone = jsonItem.sender;
                          
                            BackupVoicemailInfo newItem = new BackupVoicemailInfo{
                                Info = messageInfo
                            };
                            items.Add(newItem);
                        }

                        MessageContentWrapper messageContent = ConvertJsonItem(jsonItem);
                        // Content is added only when the thread has a Contents list. LastDate
                        // follows the entry processed last for that sender, not the latest date
                        // among them.
                        if (messageContent != null && messageInfo != null
                                                  && messageInfo.Contents != null)
                        {
                            messageInfo.Contents.Add(messageContent);
                            messageInfo.LastDate = messageContent.Date;
                        }
                    }
                }
            }

            // Negating the Date comparison puts newer threads first; items already in the list are
            // reordered too.
            if (items.Count > 1)
            {
                items.Sort((x, y) =>
                {
                    return -(x as BackupVoicemailInfo).Date.CompareTo((y as BackupVoicemailInfo).Date);
                }
                     );

            }
        }

        private MessageContentWrapper ConvertJsonItem(Voice_Mail_Items jsonItem)
        {
            if (jsonItem == null)
            {
                return null;
            }

            var messageContent = new MessageContentWrapper();

            // Content is the backup path exactly as given; its existence is not checked.
            messageContent.Content = jsonItem.media_backup;

            messageContent.ContentTypeFlag = MessageContentType.Audio;
           
            messageContent.Date = TimeHelper.FormatStrToDateTime(jsonItem.datetime);

            // Title joins the sender and the date in MM-dd-yyyy HH-mm form with an .amr suffix,
            // e.g. sender "555" gives "555 <month>-<day>-<year> <hour>-<minute>.amr".
            messageContent.Title = string.Format("{0} {1}.amr", 
                jsonItem.sender, messageContent.Date.ToString("MM-dd-yyyy HH-mm"));

            // Every voicemail is marked Incoming.
            messageContent.Type = MessageType.Incoming;

            return messageContent;
        }

        public class VoiceMailCallBackJsonInfo
        {
        public int size { get; set; }

        public Voice_Mail_Items[] voice_mail_items { get; set; }
        }

        public class Voice_Mail_Items
        {
            public int ROWID { get; set; }

            public string datetime { get; set; }

            public int duration { get; set; }

            public string media_backup { get; set; }

            public string sender { get; set; }
        }
    }
}
