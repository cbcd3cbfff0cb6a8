/*
 * Parses the Kik section of a backup's JSON into message and attachment items, appended to the
 * caller's two lists. The root lists accounts. For each account, ConvertNote turns every chat
 * session into one message wrapper, reading its messages from separate per-session JSON files on
 * disk, and ConvertKikAttachment turns every media_file_info entry into an attachment wrapper. The
 * nested classes mirror the JSON shape and keep most values as strings, so flags and codes are
 * compared with string literals. Null entries, missing files and unparsable values are skipped
 * rather than thrown.
 */
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.VMDataModels;
using ICareFone.ViewModel.VMDataModels.BackupDataModels;
using System;
using System.Collections.Generic;
using System.IO;
using TS.Foundation.Data;
using TS.Foundation.Data.Contact;
using TS.Foundation.Data.AppFile;
using TS.Foundation.Helper;
using TS.Common.Helper;
using TS.Foundation.Data.Message;
using TS.Foundation.Data.Attachment;

namespace ICareFone.ViewModel.VMJsonData
{
    public class KikParse:DataParseBase
    {
        #region Kik Entities

        /// <summary>
        /// Top-level object; parsing stops early when size is below 1, even if kik_accounts is
        /// present.
        /// </summary>
        public class Kik_Rootobject
        {
            public Kik_Accounts[] kik_accounts { get; set; }
            public int size { get; set; }
        }

        public class Kik_Accounts
        {
            public string account_id { get; set; }
            public Kik_Chat_Sessions[] kik_chat_sessions { get; set; }
            public Media_File_Info[] media_file_info { get; set; }
        }

        /// <summary>
        /// ConvertNote reads only session_name, session_id and msg_file_list; msg_file_list holds
        /// paths to JSON files that deserialize as Kik_Chat_Msgs.
        /// </summary>
        public class Kik_Chat_Sessions
        {
            public string ZUSER { get; set; }
            public string chat_pk { get; set; }
            public string is_group { get; set; }
            public Member[] members { get; set; }
            public string[] msg_file_list { get; set; }
            public string session_id { get; set; }
            public string session_name { get; set; }
            public string thumb_file { get; set; }
            public string thumb_path { get; set; }
        }

        public class Member
        {
            public string member_name { get; set; }
        }

        /// <summary>
        /// data_file_path must exist for the entry to be kept, and data_suffix supplies both the
        /// name ending and the attachment type.
        /// </summary>
        public class Media_File_Info
        {
            public string data_file_path { get; set; }
            public string data_suffix { get; set; }
            public int data_type { get; set; }
            public string plist_id { get; set; }
        }

        public class Kik_Chat_Msgs
        {
            public Message[] messages { get; set; }
        }

        /// <summary>
        /// Type 0 is text and types 1 to 3 are media whose file is at media_backup. is_from_me and
        /// send_state choose the mailbox, and send_date is a numeric timestamp string.
        /// </summary>
        public class Message
        {
            public string ZCONTENT { get; set; }
            public string Z_PK { get; set; }
            public string display { get; set; }
            public string from_id { get; set; }
            public string is_from_me { get; set; }
            public string send_date { get; set; }
            public string send_state { get; set; }
            public string text { get; set; }
            public string type { get; set; }
            public string media_backup { get; set; }
            public string media_path { get; set; }
        }
        #endregion

        /// <summary>
        /// A deserialization failure is logged with the raw JSON and ends the parse without adding
        /// anything. Both lists must be non-null when there is data to add.
        /// </summary>
        public override void  ParseJsonInfo(string info, List<ISelectableItem> items,List<ISelectableItem> attachmentItems)
        {
            if (string.IsNullOrEmpty(info))
            {
                return;
            }
            Kik_Rootobject jsoninfo = null;
            try
            {
                jsoninfo = info.JsonDerialize<Kik_Rootobject>();
            }
            catch (Exception exp)
            {
                LoggerHelper.Error("KikParse.ParseJsonInfo, Exeception info:", exp);
                LoggerHelper.Info("KikParse.ParseJsonInfo, json info = " + info);
            }
            if (jsoninfo == null || jsoninfo.kik_accounts == null || jsoninfo.size < 1)
            {
                return;
            }
            foreach (Kik_Accounts account in jsoninfo.kik_accounts)
            {
                if (account == null)
                {
                    continue;
                }
                if (account.kik_chat_sessions != null && account.kik_chat_sessions.Length > 0)
                {
                    foreach (Kik_Chat_Sessions session in account.kik_chat_sessions)
                    {
                        if (session == null)
                            continue;
                        MessageInfoWrapper wrapper = ConvertNote(session);
                        if (wrapper != null)
                            items.Add(new BackupMessageInfo() { Info = wrapper });
                    }
                }

                if (account.media_file_info != null && account.media_file_info.Length > 0)
                {
                    foreach (Media_File_Info media in account.media_file_info)
                    {
                        if (media == null)
                            continue;
                        AttachmentInfoWrapper wrapper = ConvertKikAttachment(media);
                        if (wrapper != null)
                            attachmentItems.Add(new BackupAttachmentInfo() { Info = wrapper });
                    }
                }
            }
        }

        /// <summary>
        /// Maps one session to a message wrapper, using session_id for Phone, Email and
        /// LocalAccount alike. It returns null only when msg_file_list is null, so an empty or
        /// unreadable list still yields a wrapper with empty Contents.
        /// </summary>
        private MessageInfoWrapper ConvertNote(Kik_Chat_Sessions kikInfo)
        {
            if (kikInfo == null)
            {
                return null;
            }
            MessageInfoWrapper wrapper = new MessageInfoWrapper();
            wrapper.Name = kikInfo.session_name;
            wrapper.Phone = kikInfo.session_id;
            wrapper.Email = kikInfo.session_id;
            wrapper.LocalAccount = kikInfo.session_id;

            if (kikInfo.msg_file_list != null)
            {
                wrapper.Contents = new List<MessageContentWrapper>();
                foreach (string file in kikInfo.msg_file_list)
                {
                    if (file == null)
                        continue;
                    if (!File.Exists(file))
                        continue;
                    // Each existing file is deserialized separately, and its messages are appended
                    // in file order.
                    Kik_Chat_Msgs msgs = file.JsonFileDerialize<Kik_Chat_Msgs>();
                    if (msgs != null && msgs.messages != null)
                    {
                        foreach (Message msg in msgs.messages)
                        {
                            if (msg == null)
                                continue;
                            MessageContentWrapper content = new MessageContentWrapper();
                            content.ContentTypeFlag = MessageContentType.Text;

                            // Text messages need non-empty text. Media messages need their backup
                            // file to exist and are titled by ZCONTENT, falling back to the file
                            // name from media_path. Any other type is dropped.
                            if ("0" == msg.type)
                            {
                                if (string.IsNullOrEmpty(msg.text))
                                    continue;
                                content.Content = msg.text;
                            }
                            else if ("1" == msg.type || "2" == msg.type || "3" == msg.type)
                            {
                                if (!File.Exists(msg.media_backup))
                                    continue;
                                content.Content = msg.media_backup;
                                content.Title = msg.ZCONTENT;
                                if (string.IsNullOrWhiteSpace(content.Title))
                                    content.Title = DiskHelper.GetFileName(msg.media_path, '_');
                            }
                            else
                                continue;

                            try
                            {
                                // int.Parse turns the string codes 0 to 3 into Text, Image, Video
                                // or Audio; a parse failure drops the message.
                                content.ContentTypeFlag = ConvertMessageType(int.Parse(msg.type));
                            }
                            catch
                            {
                                continue;
                            }
                            // Outgoing messages are Sent for send_state 0, Draft for 1, and Outbox
                            // for anything else, including null. Incoming messages are Inbox only
                            // for 0 and Failed otherwise.
                            if ("1" == msg.is_from_me)
                            {
                                switch (msg.send_state)
                                {
                                    case "0":
                                        content.Type = MessageType.Sent;
                                        break;
                                    case "1":
                                        content.Type = MessageType.Draft;
                                        break;
                                    default:
                                        content.Type = MessageType.Outbox;
                                        break;
                                }
                            }
                            else
                            {
                                string msgbox = msg.send_state;
                                if (msgbox == "0")
                                    content.Type = MessageType.Inbox;
                                else
                                    content.Type = MessageType.Failed;
                            }
                            try
                            {
                                // The timestamp is parsed with the invariant culture so a decimal
                                // point reads the same under any locale. On failure Date is left
                                // unset and the message is still added.
                                double time = double.Parse(msg.send_date, System.Globalization.CultureInfo.InvariantCulture);
                                content.Date = TimeHelper.DoubleTimeStampToDateTime(time);
                            }
                            catch
                            {
                            }
                            wrapper.Contents.Add(content);
                        }
                        // LastDate comes from the last array element of each file, whether or not
                        // that message was kept, so the last file with messages sets the final
                        // value.
                        if (msgs.messages.Length > 0)
                            wrapper.LastDate = TimeHelper.StrTimeStampToDatetime(msgs.messages[msgs.messages.Length - 1].send_date);
                    }
                }
            }
            else
            {
                return null;
            }
            return wrapper;
        }

        /// <summary>
        /// Returns null for a null entry or a missing data file. Otherwise Name is the data file
        /// name with data_suffix appended as is; for example, file abc with suffix .jpg gives
        /// abc.jpg.
        /// </summary>
        private AttachmentInfoWrapper ConvertKikAttachment(Media_File_Info mediaInfo)
        {
            if (mediaInfo == null)
            {
                return null;
            }
            if (!File.Exists(mediaInfo.data_file_path))
            {
                return null;
            }
            AttachmentInfoWrapper wrapper = new AttachmentInfoWrapper();
            try
            {
                FileInfo fi = new FileInfo(mediaInfo.data_file_path);
                wrapper.Name = fi.Name + mediaInfo.data_suffix;
                wrapper.Size = fi.Length;
            }
            catch { }

            wrapper.Path = mediaInfo.data_file_path;
            try
            {
                // Leading and trailing dots are trimmed before classifying, so .JPG and jpg both
                // give Image. A null suffix throws here and leaves Type at its default.
                wrapper.Type = ParseAttachmentType(mediaInfo.data_suffix.Trim(new char[] { '.' }).ToLower());
            }
            catch { };
            return wrapper;
        }
    }
}
