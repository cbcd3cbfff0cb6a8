/*
 * Deserializes a Line scan JSON string into LineObject and walks every account and chat session,
 * turning each session into a BackupMessageInfo appended to the caller's list. The per-session
 * work happens in ConvertNote, which opens each message file listed for the session, deserializes
 * it into LineMessagesRootObject and turns each message into a MessageContentWrapper. Only text
 * messages with text, and media messages of types 1 to 3 whose backup file exists, are kept; each
 * is given a content type, a direction or status, and a date. A failure to parse the scan string
 * is logged and yields no items, while bad sessions, files or messages are skipped one by one. The
 * DataContract classes below map the JSON keys onto properties.
 */
using ICareFone.ViewModel.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.Serialization;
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
    /// Reads the Line scan JSON into chat items only; Line attachments are handled by
    /// LineAttachmentParse.
    /// </summary>
    public class LineParse:DataParseBase
    {
        public override void ParseJsonInfo(string info, List<ISelectableItem> items)
        {
            if (string.IsNullOrEmpty(info))
            {
                return;
            }
            LineObject jsoninfo = null;
            // A malformed string is logged and jsoninfo stays null, so the check below returns
            // with the list unchanged.
            try
            {
                jsoninfo = info.JsonDerialize<LineObject>();
            }
            catch (Exception exp)
            {
                LoggerHelper.Error("LineParse.ParseJsonInfo, Exeception info:", exp);
                LoggerHelper.Info("LineParse.ParseJsonInfo, json info = " + info);
            }
            // Unlike Kik, size is not checked; only a null account list stops parsing.
            if (jsoninfo == null || jsoninfo.LineAccounts == null)
            {
                return;
            }

            // Sessions from all accounts go into one flat list; AccountId and UserInfo are not
            // carried into the wrappers.
            foreach (LineAccount account in jsoninfo.LineAccounts)
            {
                if (account == null)
                {
                    continue;
                }
                if (account.LineChatSessions != null)
                {
                    foreach (LineChatSession session in account.LineChatSessions)
                    {
                        // Null sessions are passed on; ConvertNote returns null for them, so they
                        // are skipped.
                        MessageInfoWrapper wrapper = ConvertNote(session);
                        if (wrapper != null)
                            items.Add(new BackupMessageInfo() { Info = wrapper });
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as the Kik version, but the message type is an int and the fallback title
        /// comes from the backup path.
        /// </summary>
        private MessageInfoWrapper ConvertNote(LineChatSession lineInfo)
        {
            if (lineInfo == null)
            {
                return null;
            }
            // A wrapper is built before any file is read, so a session whose file list is empty,
            // or whose files are all missing, still returns a wrapper with an empty Contents list.
            MessageInfoWrapper wrapper = new MessageInfoWrapper();
            wrapper.Name = lineInfo.SessionName;
            wrapper.LocalAccount = lineInfo.ChatId;

            if (lineInfo.MsgFileList != null)
            {
                wrapper.Contents = new List<MessageContentWrapper>();
                // Files are read in list order and their messages appended to one Contents list,
                // so the messages keep file order and then in-file order.
                foreach (string file in lineInfo.MsgFileList)
                {
                    if (file == null)
                        continue;
                    if (!File.Exists(file))
                        continue;
                    LineMessagesRootObject msgs = file.JsonFileDerialize<LineMessagesRootObject>();
                    if (msgs != null && msgs.Messages != null)
                    {
                        foreach (LineMessage msg in msgs.Messages)
                        {
                            if (msg == null)
                                continue;
                            MessageContentWrapper content = new MessageContentWrapper();
                            // Text is only a placeholder; once a message passes the type filter,
                            // ConvertMessageType overwrites it below.
                            content.ContentTypeFlag = MessageContentType.Text;

                            // Types 1-3 need the backup media file on disk, or the message is
                            // dropped.
                            if (msg.Type == 0 /*0文字*/)
                            {
                                if (string.IsNullOrEmpty(msg.Text))
                                    continue;
                                content.Content = msg.Text;
                            }
                            else if (1 == msg.Type || 2 == msg.Type || 3 == msg.Type)
                            {
                                // File.Exists returns false for a null or empty path, so a media
                                // message without backup_media is dropped as well.
                                if (!File.Exists(msg.BackupMedia))
                                    continue;
                                content.Content = msg.BackupMedia;
                                content.Title = msg.Text;
                                // With no text, the title is taken from DiskHelper.GetFileName
                                // applied to the backup path, with '_' as its second argument.
                                if (string.IsNullOrWhiteSpace(content.Title))
                                    content.Title = DiskHelper.GetFileName(msg.BackupMedia, '_');
                            }
                            else
                                continue;

                            try
                            {
                                // If ConvertMessageType throws for a type, the message is dropped
                                // instead of being kept with the Text placeholder.
                                content.ContentTypeFlag = ConvertMessageType(msg.Type);
                            }
                            catch
                            {
                                continue;
                            }
                            // Direction comes from IsFromMe and status from SendStatus.
                            if (1 == msg.IsFromMe)
                            {
                                // For outgoing messages, SendStatus 0 maps to Sent and 1 to Draft,
                                // and any other value, for example 2 or -1, maps to Outbox.
                                switch (msg.SendStatus)
                                {
                                    case 0:
                                        content.Type = MessageType.Sent;
                                        break;
                                    case 1:
                                        content.Type = MessageType.Draft;
                                        break;
                                    default:
                                        content.Type = MessageType.Outbox;
                                        break;
                                }
                            }
                            else
                            {
                                // For incoming messages only SendStatus 0 counts as received; any
                                // non-zero value, for example 1, marks the message Failed.
                                int msgbox = msg.SendStatus;
                                if (msgbox == 0)
                                    content.Type = MessageType.Inbox;
                                else
                                    content.Type = MessageType.Failed;
                            }
                            // If the timestamp conversion throws, the empty catch leaves Date as
                            // it was and the message is still added.
                            try
                            {
                                DateTime date;
                                // Date tries DateTime.TryParse first, then reads the value as a
                                // timestamp string, as LastDate below does.
                                if (DateTime.TryParse(msg.SendDate, out date))
                                    content.Date = date;
                                else
                                    content.Date = TimeHelper.StrTimeStampToDatetime(msg.SendDate);
                            }
                            catch
                            {
                            }
                            // Reached only after the text or media check, the type conversion and
                            // the direction mapping have all passed.
                            wrapper.Contents.Add(content);
                        }
                        // LastDate comes from the last message in the list, even one that was
                        // skipped.
                        if (msgs.Messages.Count > 0)
                            wrapper.LastDate = TimeHelper.StrTimeStampToDatetime(msgs.Messages[msgs.Messages.Count - 1].SendDate);
                    }
                }
            }
            else
            {
                // A null file list makes the whole session return null, so it never reaches the
                // caller's list.
                return null;
            }
            return wrapper;
        }
    }

    /// <summary>
    /// The names in the DataMember attributes match the JSON keys; the property names differ from
    /// the keys.
    /// </summary>
    [DataContract]
    public class LineMessagesRootObject
    {
        /// <summary>
        /// Root of each file named in msg_file_list; a null Messages list makes ConvertNote skip
        /// that file.
        /// </summary>
        [DataMember(Name = "messages")]
        public List<LineMessage> Messages { get; set; }
    }

    /// <summary>
    /// ConvertNote reads only Type, Text, BackupMedia, IsFromMe, SendStatus and SendDate; the other
    /// members are deserialized but not used by the code here.
    /// </summary>
    [DataContract]
    public class LineMessage
    {
        [DataMember(Name = "ZID")]
        public string ZId { get; set; }

        [DataMember(Name = "ZLATITUDE")]
        public double ZLatitude { get; set; }

        [DataMember(Name = "ZLONGITUDE")]
        public double ZLongitude { get; set; }

        [DataMember(Name = "ZREADCOUNT")]
        public int ZReadCount { get; set; }

        /// <summary>
        /// Read as a number, while send_date below stays a string.
        /// </summary>
        [DataMember(Name = "ZTIMESTAMP")]
        public long ZTimestamp { get; set; }

        [DataMember(Name = "backup_media")]
        public string BackupMedia { get; set; }

        [DataMember(Name = "backup_thumb")]
        public string BackupThumb { get; set; }

        /// <summary>
        /// Only the value 1 counts as outgoing; 0 or any other value takes the incoming branch.
        /// </summary>
        [DataMember(Name = "is_from_me")]
        public int IsFromMe { get; set; }

        [DataMember(Name = "media_path")]
        public string MediaPath { get; set; }

        [DataMember(Name = "msg_ent")]
        public int MsgEnt { get; set; }

        /// <summary>
        /// May hold either a date string that DateTime.TryParse accepts or a timestamp string for
        /// TimeHelper.StrTimeStampToDatetime.
        /// </summary>
        [DataMember(Name = "send_date")]
        public string SendDate { get; set; }

        [DataMember(Name = "send_status")]
        public int SendStatus { get; set; }

        [DataMember(Name = "text")]
        public string Text { get; set; }

        [DataMember(Name = "thumb_path")]
        public string ThumbPath { get; set; }

        /// <summary>
        /// 0 is text, and 1 to 3 are media that need BackupMedia on disk; ConvertNote drops any
        /// other value.
        /// </summary>
        [DataMember(Name = "type")]
        public int Type { get; set; }

        [DataMember(Name = "duration")]
        public string Duration { get; set; }
    }

    /// <summary>
    /// Root of the Line scan JSON; only LineAccounts is read by LineParse.
    /// </summary>
    [DataContract]
    public class LineObject
    {
        /// <summary>
        /// IsExist and Size are deserialized but not checked; parsing goes on even when IsExist is
        /// false.
        /// </summary>
        [DataMember(Name = "is_exist")]
        public bool IsExist { get; set; }

        [DataMember(Name = "line_accounts")]
        public List<LineAccount> LineAccounts { get; set; }

        [DataMember(Name = "size")]
        public int Size { get; set; }
    }

    [DataContract]
    public class LineAccount
    {
        [DataMember(Name = "account_id")]
        public string AccountId { get; set; }

        [DataMember(Name = "line_chat_sessions")]
        public List<LineChatSession> LineChatSessions { get; set; }

        /// <summary>
        /// Kept as object, so its structure is whatever the serializer produces; nothing here reads
        /// it.
        /// </summary>
        [DataMember(Name = "user_info")]
        public object UserInfo { get; set; }
    }

    /// <summary>
    /// Most of these fields are only carried through; ConvertNote reads SessionName, ChatId and
    /// MsgFileList.
    /// </summary>
    [DataContract]
    public class LineChatSession
    {
        [DataMember(Name = "ZALERT")]
        public string ZAlert { get; set; }

        [DataMember(Name = "ZBLOCKING")]
        public string ZBlocking { get; set; }

        [DataMember(Name = "ZCAPABILITIES")]
        public string ZCapabilities { get; set; }

        [DataMember(Name = "ZCONTACTTYPE")]
        public string ZContactType { get; set; }

        [DataMember(Name = "ZCREATEDTIME")]
        public string ZCreatedTime { get; set; }

        [DataMember(Name = "ZE2EECONTENTTYPES")]
        public string Ze2eeContentTypes { get; set; }

        [DataMember(Name = "ZENABLE")]
        public string ZEnable { get; set; }

        [DataMember(Name = "ZEXPIREINTERVAL")]
        public string ZExpireInterval { get; set; }

        [DataMember(Name = "ZFAVORITEORDER")]
        public string ZFavoriteOrder { get; set; }

        [DataMember(Name = "ZFRIENDREQUESTSTATUS")]
        public string ZFriendRequestStatus { get; set; }

        [DataMember(Name = "ZISFRIEND")]
        public string ZIsFriend { get; set; }

        [DataMember(Name = "ZISHIDDEN")]
        public string ZIsHidden { get; set; }

        [DataMember(Name = "ZISINADDRESSBOOK")]
        public string ZIsInAddressBook { get; set; }

        [DataMember(Name = "ZISRECOMMENDED")]
        public string ZIsRecommended { get; set; }

        [DataMember(Name = "ZISREMOVED")]
        public string ZIsRemoved { get; set; }

        [DataMember(Name = "ZISUNREGISTERED")]
        public string ZIsUnregistered { get; set; }

        [DataMember(Name = "ZISVIEWED")]
        public string ZIsViewed { get; set; }

        [DataMember(Name = "ZLASTMESSAGE")]
        public string ZLastMessage { get; set; }

        [DataMember(Name = "ZLASTRECEIVEDMESSAGEID")]
        public string ZLastReceivedMessageId { get; set; }

        [DataMember(Name = "ZLASTUPDATED")]
        public string ZLastUpdated { get; set; }

        [DataMember(Name = "ZLIVE")]
        public string ZLive { get; set; }

        [DataMember(Name = "ZMETADATA")]
        public string ZMetadata { get; set; }

        [DataMember(Name = "ZMYHOMECAPABLE")]
        public string ZMyHomeCapable { get; set; }

        [DataMember(Name = "ZREADUPTOMESSAGEID")]
        public string ZReadUpToMessageId { get; set; }

        [DataMember(Name = "ZREADUPTOMESSAGEIDSYNCED")]
        public string ZReadUpToMessageIdSynced { get; set; }

        [DataMember(Name = "ZSESSIONID")]
        public string ZSessionId { get; set; }

        [DataMember(Name = "ZSORTABLENAME")]
        public string ZSortableName { get; set; }

        [DataMember(Name = "ZSORTORDER")]
        public string ZSortOrder { get; set; }

        [DataMember(Name = "ZSTATUSUPDATEDAT")]
        public string ZStatusUpdatedAt { get; set; }

        [DataMember(Name = "ZTYPE")]
        public string ZType { get; set; }

        [DataMember(Name = "ZUNREAD")]
        public string ZUnread { get; set; }

        [DataMember(Name = "ZUSERTYPE")]
        public string ZUserType { get; set; }

        [DataMember(Name = "ZVIDEOCALLCAPABLE")]
        public string ZVideoCallCapable { get; set; }

        [DataMember(Name = "ZVOICECALLCAPABLE")]
        public string ZVoiceCallCapable { get; set; }

        [DataMember(Name = "chat_id")]
        public string ChatId { get; set; }

        [DataMember(Name = "is_group")]
        public string IsGroup { get; set; }

        [DataMember(Name = "mid")]
        public string Mid { get; set; }

        /// <summary>
        /// Each entry is a path to a separate JSON file of messages, read with JsonFileDerialize.
        /// </summary>
        [DataMember(Name = "msg_file_list")]
        public List<string> MsgFileList { get; set; }

        [DataMember(Name = "session_name")]
        public string SessionName { get; set; }

        [DataMember(Name = "session_picture_url")]
        public string SessionPictureUrl { get; set; }
    }
}
