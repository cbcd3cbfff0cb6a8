/*
 * Turns a message-backup JSON index into conversation items and attachment items. ParseJsonInfo
 * deserializes the index, opens every session file it lists, and hands each session to
 * ConvertMessages. ConvertMessages builds a MessageInfoWrapper from the members and the kept
 * messages, and the result is added, wrapped in BackupMessageInfo, only if it has at least one
 * content row. Along the way, each media record whose backup file exists becomes a
 * BackupAttachmentInfo through ConvertMedia and gets a content type from GetMediaTypeForMessage.
 * Both output lists are only appended to, and each converted session object is changed in place
 * and kept as the item's source data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.VMDataModels.BackupDataModels;
using TS.Foundation.Data.Attachment;
using TS.Foundation.Data.Message;
using TS.Foundation.Helper;

namespace ICareFone.ViewModel.VMJsonData
{
    public class MessageParse : DataParseBase
    {
        #region Parse phone message info

        /// <summary>
        /// Parse json info
        /// </summary>
        /// <param name="info"></param>
        /// <param name="items"></param>
        public override void ParseJsonInfo(string info, List<TS.Foundation.Data.ISelectableItem> items, List<TS.Foundation.Data.ISelectableItem> attachmentItems)
        {
            // A null or empty index yields no items and leaves both lists untouched.
            if (string.IsNullOrEmpty(info))
            {
                return;
            }
            SMS_JsonMessageInfo messageInfo = null;
            // A malformed index is logged together with the raw JSON and leaves messageInfo null,
            // so the method returns at the next check instead of throwing.
            try
            {
                messageInfo = SerializableHelper.JsonDerialize<SMS_JsonMessageInfo>(info);
            }
            catch (Exception ex)
            {
                LoggerHelper.Error("MessageParse.ParseJsonInfo, Exeception info:", ex);
                LoggerHelper.Info("MessageParse.ParseJsonInfo, json info = " + info);
            }
            if (messageInfo == null || messageInfo.sms_file_path == null)
            {
                return;
            }

            // Each path in the index names a separate session file. Items from all files are
            // appended to the same list in index order, and nothing already in the list is
            // removed.
            foreach (string messageFile in messageInfo.sms_file_path)
            {
                if (messageFile == null)
                {
                    continue;
                }

                // A file that yields null or has no chat_sessions is skipped, so one bad file does
                // not stop the rest.
                SMS_JsonFileContent fileContent = SerializableHelper.JsonFileDerialize<SMS_JsonFileContent>(messageFile);
                if (fileContent == null || fileContent.chat_sessions == null)
                {
                    continue;
                }

                foreach (Chat_Sessions session in fileContent.chat_sessions)
                {
                    if (session == null)
                    {
                        continue;
                    }

                    MessageInfoWrapper convertSession = ConvertMessages(session, attachmentItems);
                    // Sessions marked deleted produce no entry. So do sessions with no messages
                    // array, and sessions whose messages were all filtered out or had neither text
                    // nor an attachment found on disk.
                    if (convertSession == null || convertSession.Contents == null || convertSession.Contents.Count == 0)
                    {
                        continue;
                    }
                    items.Add(new BackupMessageInfo() { Info = convertSession });
                }
            }
        }

        /// <summary>
        /// Convert messages
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private MessageInfoWrapper ConvertMessages(Chat_Sessions data, List<TS.Foundation.Data.ISelectableItem> attachmentItems)
        {
            // Builds one conversation from a session. Members give the display name, and each kept
            // message adds zero or more content rows: one per attachment file found on disk, then
            // one for non-blank text. Sessions flagged is_deleted == 1 return null.
            if (data == null || 1 == data.is_deleted)
            {
                return null;
            }

            MessageInfoWrapper apiInfo = new MessageInfoWrapper();

            if (data.members != null)
            {
                foreach (Member member in data.members)
                {
                    if (member == null)
                    {
                        continue;
                    }
                    // Name per member is first, then first+last with no space, then the phone in
                    // parentheses when a name exists. For example, first Ann, last Lee and phone
                    // 555 give AnnLee(555), and a phone alone gives 555.
                    string name = string.Empty;
                    if (!string.IsNullOrEmpty(member.first))
                    {
                        name = member.first;
                    }
                    if (!string.IsNullOrEmpty(member.last))
                    {
                        name = !string.IsNullOrEmpty(name) ? member.first + member.last : member.last;
                    }
                    if (!string.IsNullOrEmpty(member.phone_number))
                    {
                        name = !string.IsNullOrEmpty(name) ? member.first + member.last + "(" + member.phone_number + ")" : member.phone_number;
                    }

                    // Members are joined with commas and no space, so two members give for example
                    // AnnLee(555),Bob.
                    apiInfo.Name = string.IsNullOrEmpty(apiInfo.Name) ? name : apiInfo.Name + "," + name;
                }
            }

            // Email and Phone receive the same joined member string as Name.
            apiInfo.Email = apiInfo.Name;
            apiInfo.Phone = apiInfo.Name;

            if (data.messages != null)
            {
                apiInfo.Contents = new List<MessageContentWrapper>();
                string localAccount = string.Empty;
                List<Message> messageList = new List<Message>();
                foreach (Message message in data.messages)
                {
                    if (message == null)
                    {
                        continue;
                    }

                    // Messages tagged deleted in any letter case are left out of the contents and
                    // also of the filtered array stored back into the session.
                    if (message.tag != null && message.tag.ToLower() == "deleted")
                    {
                        continue;
                    }

                    messageList.Add(message);
                    MessageType dataType = MessageType.ready;
                    // Outgoing messages with send_status 0 are ready, otherwise send. Incoming
                    // messages with send_status 0 are unread, otherwise readed.
                    if (1 == message.is_from_me)
                    {
                        dataType = message.send_status == 0 ? MessageType.ready : MessageType.send;
                    }
                    else
                    {
                        dataType = message.send_status == 0 ? MessageType.unread : MessageType.readed;
                    }

                    // If send_date is null or can't be parsed with invariant rules, the exception
                    // is swallowed and the current time is used instead.
                    DateTime datetime = DateTime.Now;
                    try
                    {
                        datetime = DateTime.Parse(message.send_date, DateTimeFormatInfo.InvariantInfo);
                    }
                    catch { }

                    if (message.media_info != null && message.media_info.Length > 0)
                    {
                        // Attachments whose backup file is not on disk are skipped entirely, so
                        // they add neither a content row nor an attachment item.
                        foreach (Media_Info media in message.media_info)
                        {
                            if (!File.Exists(media.media_backup_path))
                            {
                                continue;
                            }

                            MessageContentWrapper content = new MessageContentWrapper();
                            content.Content = media.media_backup_path;
                            content.Title = media.transfer_name;
                            content.ContentTypeFlag = GetMediaTypeForMessage(media.mime_type);
                            content.Type = dataType;
                            content.Date = datetime;
                            apiInfo.Contents.Add(content);
                            // The attachment list is optional; when it is null the content row is
                            // still added.
                            BackupAttachmentInfo attachment = ConvertMedia(media);
                            if (attachmentItems != null)
                            {
                                attachmentItems.Add(attachment);
                            }
                        }
                    }

                    // Text is added after the message's attachments, so a message with a picture
                    // and a caption gives the picture row first, both with the same type and date.
                    if (!string.IsNullOrWhiteSpace(message.text))
                    {
                        if (string.IsNullOrEmpty(message.text))
                        {
                            continue;
                        }
                        MessageContentWrapper content = new MessageContentWrapper();

                        content.Content = message.text;
                        content.ContentTypeFlag = MessageContentType.TextMessage;
                        content.Type = dataType;
                        content.Date = datetime;
                        apiInfo.Contents.Add(content);
                    }

                    // LocalAccount is set from belong_number on every message that has one, so
                    // with several such messages the last one wins.
                    if (string.IsNullOrWhiteSpace(localAccount) && !string.IsNullOrWhiteSpace(message.belong_number))
                    {
                        apiInfo.LocalAccount = message.belong_number;
                    }
                }
                // LastDate comes from the last entry of the unfiltered array, read before the
                // reassignment below, so a trailing deleted message still sets it.
                if (data.messages.Length > 0)
                {
                    apiInfo.LastDate = TimeHelper.FormatStrToDateTime(data.messages[data.messages.Length - 1].send_date);
                }
                // The input session is changed in place: messages becomes the filtered list,
                // content points to the same array, and the session is kept as SrcJsonData.
                data.messages = messageList.ToArray();
                data.content = data.messages;
                apiInfo.SrcJsonData = data;
            }

            return apiInfo;
        }

        /// <summary>
        /// Convert media
        /// </summary>
        /// <param name="media"></param>
        /// <returns></returns>
        private BackupAttachmentInfo ConvertMedia(Media_Info media)
        {
            // Builds an attachment entry from the media record. The size is read from the backup
            // file on disk, and the type comes from the name returned by GetFileName, not from
            // mime_type.
            if (media == null)
            {
                return null;
            }

            BackupAttachmentInfo info = new BackupAttachmentInfo();
            AttachmentInfoWrapper attachInfo = new AttachmentInfoWrapper();

            // created_date is an Int32 passed to the timestamp conversion helper.
            attachInfo.Date = TimeHelper.DoubleTimeStampToDateTime(media.created_date);
            attachInfo.Name = TS.Common.Helper.DiskHelper.GetFileName(media.filename, '_');
            attachInfo.Path = media.media_backup_path;
            attachInfo.Size = DirectoryHelper.GetFileSize(attachInfo.Path);
            attachInfo.Type = ParseAttachmentType(attachInfo.Name);
            info.Info = attachInfo;

            return info;
        }

        private MessageContentType GetMediaTypeForMessage(string mine_type)
        {
            // Maps mime_type by substring tests in this order: image/, audio/, video/, then
            // application/ with pdf or openxmlformats. For example, application/pdf gives
            // PdfMessage, application/vnd.openxmlformats-officedocument.wordprocessingml.document
            // gives Msoffice, and text/plain or an empty value gives OtherType. The tests are
            // case-sensitive, so IMAGE/PNG also falls to OtherType.
            if (string.IsNullOrEmpty(mine_type))
            {
                return MessageContentType.OtherType;
            }

            if (mine_type.Contains("image/"))
            {
                return MessageContentType.PictureMessage;
            }
            if (mine_type.Contains("audio/"))
            {
                return MessageContentType.VoiceMessage;
            }
            if (mine_type.Contains("video/"))
            {
                return MessageContentType.VideoMessage;
            }
            if (mine_type.Contains("application/"))
            {
                if (mine_type.Contains("pdf"))
                {
                    return MessageContentType.PdfMessage;
                }
                if (mine_type.Contains("openxmlformats"))
                {
                    return MessageContentType.Msoffice;
                }

                return MessageContentType.OtherType;
            }

            return MessageContentType.OtherType;
        }
        #endregion //Parse phone message info

    }
}
