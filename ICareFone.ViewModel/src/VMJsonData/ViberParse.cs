/*
 * Builds one message thread per Viber chat session from a JSON summary and the per-session message
 * files it points to. ParseJsonInfo deserializes the summary and hands each session to
 * ConvertViber. ConvertViber composes a display name, then opens every listed message file and
 * turns its messages into MessageContentWrapper entries with a content kind, direction and date.
 * Each non-null thread is wrapped in a BackupMessageInfo and appended in session order. The nested
 * classes mirror the JSON shapes of the summary and of a message file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.VMDataModels.BackupDataModels;
using TS.Foundation.Data;
using TS.Foundation.Data.AppFile;
using TS.Foundation.Data.Message;
using TS.Foundation.Helper;

namespace ICareFone.ViewModel.VMJsonData
{
    public class ViberParse : DataParseBase
    {
        public override void ParseJsonInfo(string info, List<ISelectableItem> items)
        {
            if (string.IsNullOrEmpty(info))
            {
                return;
            }

            Viber_Rootobject root = null;

            try
            {
                // Malformed JSON is logged with the raw text and leaves root null, which ends the
                // method with nothing added.
                root = SerializableHelper.JsonDerialize<Viber_Rootobject>(info);
            }
            catch (Exception e)
            {
                LoggerHelper.Error("ViberParse.ParseJsonInfo, Exeception info:", e);
                LoggerHelper.Info("ViberParse.ParseJsonInfo, json info = " + info);
            }

            if (root == null || root.viber_chat_session == null)
            {
                return;
            }

            // JSON without the viber_chat_session array adds nothing.
            foreach (var data in root.viber_chat_session)
            {
                // ConvertViber returns null only for a null session, so every other session yields
                // an item, even one with no messages.
                MessageInfoWrapper messageInfo = ConvertViber(data);

                ISelectableItem selectableItem;

                if (messageInfo != null)
                {
                    selectableItem = new BackupMessageInfo { Info = messageInfo };
                    items.Add(selectableItem);
                }
            }
        }

        private MessageInfoWrapper ConvertViber(Viber_Chat_Session data)
        {
            if (data == null)
            {
                return null;
            }

            var messageInfo = new MessageInfoWrapper();

            // Phone always comes from member_num, for group sessions too.
            messageInfo.Phone = data.member_num;

            messageInfo.Name = data.session_name;

            // Group naming starts from session_name and appends each non-null member with "; ",
            // e.g. session "Team" with members A and B gives "Team; A; B". An empty session_name
            // lets the first member stand alone, giving "A; B". A group flag with a null members
            // array takes the else branch.
            if (data.is_group == 1 && data.members != null)
            {
                foreach (var member in data.members)
                {
                    if (member != null)
                    {
                        if (string.IsNullOrEmpty(messageInfo.Name))
                        {
                            messageInfo.Name = member.member_name;
                        }
                        else
                        {
                            messageInfo.Name = string.Format("{0}; {1}", messageInfo.Name, member.member_name);
                        }
                    }
                }
            }
            else
            {
                // One-to-one chats join session_name and member_name, e.g. "Chat" and "Ann" give
                // "Chat; Ann"; a null session_name still leaves the separator, giving "; Ann".
                messageInfo.Name = string.Format("{0}; {1}", messageInfo.Name , data.member_name);
            }

            if (data.msg_file_list != null)
            {
                // Contents is created only when a file list exists, so a session without
                // msg_file_list comes back with Contents null. Messages from all files share this
                // one list, in file order.
                messageInfo.Contents = new List<MessageContentWrapper>();

                foreach (var filePath in data.msg_file_list)
                {
                    // Empty or missing paths are skipped one by one rather than ending the
                    // session.
                    if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath)) continue;

                    //Load all viber messages.
                    Content_Rootobject contentRoot = SerializableHelper.JsonFileDerialize<Content_Rootobject>(filePath);
                    if (contentRoot != null && contentRoot.messages != null)
                    {
                        foreach (var message in contentRoot.messages)
                        {
                            if (message != null)
                            {
                                int contentType = -1;
                                contentType = message.type;
                                // Types 5 and above are dropped. Other types below 5 that match
                                // none of the branches below, such as 2, get no content or kind
                                // but still receive a direction and date and are added.
                                if (contentType >= 5) continue;
                                else
                                {
                                    MessageContentWrapper messageContent = new MessageContentWrapper();
                                    if (0 == contentType)
                                    {
										// Text messages keep message.text and are dropped when it
										// is null or empty.
										messageContent.Content = message.text;
                                        messageContent.ContentTypeFlag = ConvertMessageType(contentType);

										if (string.IsNullOrEmpty (messageContent.Content))
											continue;
                                    }
                                    else if (1 == contentType)
                                    {
										// Type 1 keeps only messages whose backup_media file
										// exists, storing that path as Content; File.Exists
										// returns false for null, so a null path drops the message
										// too.
										if (!File.Exists (message.backup_media))
											continue;
                                        messageContent.Content = message.backup_media;
                                        messageContent.ContentTypeFlag = ConvertMessageType(contentType);
                                    }
                                    else if (3 == contentType)
                                    {
                                        // Type 3 prefers backup_media, then origin_file_path, then
                                        // other_file_path, and the existence check below decides
                                        // whether the message is kept.
                                        if (!File.Exists(message.backup_media))
                                        {
                                            if (File.Exists(message.origin_file_path))
                                            {
                                                messageContent.Content = message.origin_file_path;
                                            }
                                            else if (File.Exists(message.other_file_path))
                                            {
                                                messageContent.Content = message.other_file_path;
                                            }
                                        }
                                        else
                                        {
                                            messageContent.Content = message.backup_media;
                                        }


                                        // File.Exists is false for a null Content, so a message
                                        // with no existing candidate path is dropped here.
                                        if (!File.Exists(messageContent.Content))
                                            continue;
                                        messageContent.ContentTypeFlag = ConvertMessageType(contentType);
                                    }
                                    else if (4 == contentType)
                                    {
                                            // Type 4 takes only the file name of media_path as
                                            // Title and never checks that the file exists.
                                            // A null or empty media_path drops the message.
                                            if (string.IsNullOrEmpty(message.media_path))
                                                continue;
                                            FileInfo fileInfo = new FileInfo(message.media_path);
                                            messageContent.Title = fileInfo.Name;
                                            messageContent.ContentTypeFlag = ConvertMessageType(contentType);
                                    }

                                    // Own messages map send_state "1" to Outgoing, "0" to Sent,
                                    // and any other value, null included, to Failed. Received
                                    // messages get Incoming only for "0"; any other value leaves
                                    // Type at its default.
                                    if (message.is_from_me)
                                    {
                                        if ("1" == message.send_state)
                                        {
                                            messageContent.Type = MessageType.Outgoing;
                                        }
                                        else if ("0" == message.send_state)
                                        {
                                            messageContent.Type = MessageType.Sent;
                                        }
                                        else
                                        {
                                            messageContent.Type = MessageType.Failed;
                                        }
                                    }
                                    else if ("0" == message.send_state)
                                    {
                                        messageContent.Type = MessageType.Incoming;
                                    }

                                    try
                                    {

                                        // send_date is parsed with invariant formatting; a null or
                                        // unparsable value is swallowed, and Date keeps its
                                        // default.
                                        messageContent.Date = DateTime.Parse(message.send_date, System.Globalization.DateTimeFormatInfo.InvariantInfo);

                                    }
                                    catch
                                    {
                                    }

                                    messageInfo.Contents.Add(messageContent);
                                }
                            }
                        }
                        
                        // LastDate comes from the last element of each file's messages array,
                        // whether or not that message was kept. A later file overwrites an earlier
                        // one, so the last non-empty file decides it.
                        if (contentRoot.messages.Length > 0)
                        {
                            messageInfo.LastDate = TimeHelper.FormatStrToDateTime(contentRoot.messages[contentRoot.messages.Length - 1].send_date);
                        }
                    }
                }
            }

            return messageInfo;
        }

        /// <summary>
        /// Top-level shape of the summary JSON; the parser reads only viber_chat_session from it.
        /// </summary>
        public class Viber_Rootobject
        {
            public bool is_exist { get; set; }

            public int size { get; set; }

            public object viber_calls { get; set; }

            public Viber_Chat_Session[] viber_chat_session { get; set; }
        }

        public class Viber_Chat_Session
        {
            /// <summary>
            /// Compared against 1 to choose group naming; any other value is treated as a
            /// one-to-one chat.
            /// </summary>
            public int is_group { get; set; }

            public string media_backup { get; set; }

            public string media_path { get; set; }

            public string member_name { get; set; }

            public string member_num { get; set; }

            /// <summary>
            /// Paths to JSON files, each deserialized as a Content_Rootobject holding messages for
            /// this session.
            /// </summary>
            public string[] msg_file_list { get; set; }

            public string other_media_backup { get; set; }

            public string session_name { get; set; }

            /// <summary>
            /// Read only for group sessions, and then only member_name from each entry.
            /// </summary>
            public Member[] members { get; set; }

           
        }

        public class Member
        {
            public string media_backup { get; set; }

            public string media_path { get; set; }

            public string member_name { get; set; }

            public string other_media_backup { get; set; }


        }

        //viber contents
        public class Content_Rootobject
        {
            /// <summary>
            /// Processed in array order; the last element also supplies the thread's LastDate.
            /// </summary>
            public Message[] messages { get; set; }
        }


        public class Message
        {
            public string from_id { get; set; }

            public bool is_from_me { get; set; }

            public string send_date { get; set; }

            /// <summary>
            /// Compared as the strings "0" and "1", not parsed as a number.
            /// </summary>
            public string send_state { get; set; }

            public string text { get; set; }

            /// <summary>
            /// Selects the handling: 0 is text, 1 and 3 are files checked on disk, 4 is titled by
            /// the media_path file name, and 5 and above are dropped.
            /// </summary>
            public int type { get; set; }

            public string backup_media { get; set; }

            public string contact_name { get; set; }

            public string contact_number { get; set; }

            public string media_path { get; set; }

            public string file_name { get; set; }

            public int file_size { get; set; }

            public int media_type { get; set; }

            public string title { get; set; }

            /// <summary>
            /// origin_file_path and then other_file_path are the type 3 fallbacks when backup_media
            /// is missing.
            /// </summary>
            public string origin_file_path { get; set; }

            public string other_file_path { get; set; }

            public string thumb_file_path { get; set; }
        }
    }
}
