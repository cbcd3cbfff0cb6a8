/*
 * Converts a WhatsApp callback JSON into selectable message entries, one per chat session,
 * appended to the caller's list. The session list comes from the callback string. Each session's
 * messages are read from separate JSON files named in msg_file_list and flattened into that
 * session's Contents. For each message, the numeric type picks text or media_backup as content,
 * the sender flag and status pick the message type, and ConvertMessageType maps the number to a
 * content flag.
 */
using System;
using System.Collections.Generic;
using TS.Foundation.Helper;
using TS.Foundation.Data.Message;
using TS.Common.Helper;
using TS.Foundation.Data;
using ICareFone.ViewModel.Helpers;
using TS.Foundation.Data.AppFile;

namespace ICareFone.ViewModel.VMJsonData
{
    public class WhatsAppParse : DataParseBase
    {
        public override void ParseJsonInfo(string info, List<ISelectableItem> items)
        {
            // A null or empty string yields no entries and leaves items unchanged.
            if (string.IsNullOrEmpty(info)) return;

            WhatsAppCallBackJsonInfo jsonInfo = null;
            try
            {
                jsonInfo = SerializableHelper.JsonDerialize<WhatsAppCallBackJsonInfo>(info);
            }
            catch (Exception ex)
            {
                LoggerHelper.Error("WhatsAppParse.ParseJsonInfo, Exeception info:", ex);
                LoggerHelper.Info("WhatsAppParse.ParseJsonInfo, json info = " + info);
            }

            // After a parse failure jsonInfo is null; both checks also cover a payload that has no
            // sessions.
            if (jsonInfo != null && jsonInfo.whatsapp_chatsessions != null)
            {
                foreach (Whatsapp_Chatsessions chatsession in jsonInfo.whatsapp_chatsessions)
                {
                    if (chatsession != null)
                    {
                        var message = new MessageInfoWrapper();
                        message.Name = chatsession.name;
                        // The session jid fills Phone, Email and LocalAccount alike, so all three
                        // hold the same identifier.
                        message.Phone = chatsession.jid;
                        message.Email = chatsession.jid;
                        message.LocalAccount = chatsession.jid;
                        // ZLASTMESSAGEDATE is a double timestamp turned into a DateTime by
                        // TimeHelper.
                        message.LastDate = TimeHelper.DoubleTimeStampToDateTime(chatsession.ZLASTMESSAGEDATE);
                        // Without a file list, Contents is not assigned here and the session is
                        // still added with whatever Contents the wrapper starts with.
                        if (chatsession.msg_file_list != null)
                        {
                            message.Contents = new List<MessageContentWrapper>();
                            foreach (string file in chatsession.msg_file_list)
                            {
                                if (!string.IsNullOrEmpty(file))
                                {
                                    // Each entry is a path to a separate JSON file holding that
                                    // session's messages in a messages array; empty paths are
                                    // skipped.
                                    WhatsAppMessageFileJsonInfo jsonMsgInfo = SerializableHelper.JsonFileDerialize<WhatsAppMessageFileJsonInfo>(file);
                                    if (jsonMsgInfo != null && jsonMsgInfo.messages != null)
                                    {
                                        foreach (Message msg in jsonMsgInfo.messages)
                                        {
                                            if (msg != null)
                                            {
                                                int type = -1;
                                                try
                                                {
                                                    // A null or non-numeric type makes int.Parse throw;
                                                    // the empty catch leaves type at -1.
                                                    type = int.Parse(msg.type);
                                                }
                                                catch { }

                                                // Types 0 to 4 are kept and types 5 and above are
                                                // dropped. -1 also passes, so a message whose type
                                                // is "x" is kept and handled like media.
                                                if (type < 5)
                                                {
                                                    MessageContentWrapper content = new MessageContentWrapper();
                                                    // Type 0 takes the message text; any other kept type
                                                    // takes the media_backup string, e.g. type 2 stores
                                                    // media_backup as the content.
                                                    if (type == 0)
                                                    {
                                                        content.Content = msg.text;
                                                        content.ContentTypeFlag = ConvertMessageType(type);
                                                    }
                                                    else
                                                    {
                                                        content.Content = msg.media_backup;
                                                        content.ContentTypeFlag = ConvertMessageType(type);
                                                    }
                                                    content.Title = msg.title;
                                                    if (string.IsNullOrWhiteSpace(content.Title))
                                                    {
                                                        // A blank title falls back to the name that
                                                        // DiskHelper.GetFileName returns for media_path with
                                                        // '_' as its second argument.
                                                        content.Title = TS.Common.Helper.DiskHelper.GetFileName(msg.media_path, '_');
                                                    }
                                                    // Outgoing messages (ZISFROMME 1): status 1 gives
                                                    // SendFail, 0 gives Draft, and any other value gives
                                                    // Sent.
                                                    if (msg.ZISFROMME == 1)
                                                    {
                                                        if (msg.ZMESSAGESTATUS == 1)
	                                                    {
                                                        content.Type = TS.Foundation.Data.Message.MessageType.SendFail;
	                                                    }
                                                        else if (msg.ZMESSAGESTATUS == 0)
                                                        {
                                                            content.Type = TS.Foundation.Data.Message.MessageType.Draft;
                                                        }
                                                        else
                                                        {
                                                            content.Type = TS.Foundation.Data.Message.MessageType.Sent;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Incoming messages are set to Received only when
                                                        // their status is 1; any other status leaves Type at
                                                        // the wrapper's starting value.
                                                        if (msg.ZMESSAGESTATUS == 1)
                                                        {
                                                            content.Type = TS.Foundation.Data.Message.MessageType.Received;
                                                        }
                                                    }
                                                    // send_date is a double, so timestamps keep full
                                                    // precision before they are converted.
                                                    content.Date = TimeHelper.DoubleTimeStampToDateTime(msg.send_date);
                                                    message.Contents.Add(content);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // One BackupMessageInfo per non-null session, added even when none of its
                        // messages were kept.
                        var backupMsg = new ICareFone.ViewModel.VMDataModels.BackupDataModels.BackupMessageInfo();
                        backupMsg.Info = message;
                        items.Add(backupMsg);
                    }
                }
            }
        }

        /// <summary>
        /// Type 4 becomes ContactCardMessageType; every other value, including 0 and -1, goes to
        /// the base mapping.
        /// </summary>
        protected override MessageContentType ConvertMessageType(int type)
        {
            if (type == 4)
            {
                return MessageContentType.ContactCardMessageType;
            }
            return base.ConvertMessageType(type);
        }

        /// <summary>
        /// Root of the callback JSON; ParseJsonInfo reads whatsapp_chatsessions from it.
        /// </summary>
        public class WhatsAppCallBackJsonInfo
        {
            public bool is_exist { get; set; }
            public string owner_jid { get; set; }
            public int size { get; set; }
            public Whatsapp_Chatsessions[] whatsapp_chatsessions { get; set; }
        }

        /// <summary>
        /// One chat session, with property names that follow the JSON keys; ParseJsonInfo reads
        /// name, jid, ZLASTMESSAGEDATE and msg_file_list from it.
        /// </summary>
        public class Whatsapp_Chatsessions
        {
            public int ZHIDDEN { get; set; }
            public int ZLASTMESSAGE { get; set; }
            public double ZLASTMESSAGEDATE { get; set; }
            public int ZREMOVED { get; set; }
            public float ZREQUESTDATE { get; set; }
            public int ZUNREADCOUNT { get; set; }
            public string jid { get; set; }
            public string[] msg_file_list { get; set; }
            public string name { get; set; }
            public int profile_ent { get; set; }
            public int profile_opt { get; set; }
            public int session_type { get; set; }
            public string contact_identifier { get; set; }
            public int ZCREATIONDATE { get; set; }
            public string ZCREATORJID { get; set; }
            public int ZGROUPINFO { get; set; }
            public int ZSTATE { get; set; }
            public string ZSUBJECTOWNERJID { get; set; }
            public double ZSUBJECTTIMESTAMP { get; set; }
            public int group_info_ent { get; set; }
            public int group_info_opt { get; set; }
            public string group_picture_id { get; set; }
            public Member[] members { get; set; }
            public string ZSOURCEJID { get; set; }
            public string ZPATH { get; set; }
            public string profile_backup_path { get; set; }
            public string profile_path { get; set; }
            public string profile_thumb_backup_path { get; set; }
            public string profile_thumb_path { get; set; }
        }

        /// <summary>
        /// A group member entry within a session's members array.
        /// </summary>
        public class Member
        {
            public int ZCONTACTABID { get; set; }
            public int ZISACTIVE { get; set; }
            public int ZISADMIN { get; set; }
            public float ZREQUESTDATE { get; set; }
            public int Z_ENT { get; set; }
            public int Z_OPT { get; set; }
            public string member_jid { get; set; }
            public string member_name { get; set; }
            public int profile_ent { get; set; }
            public int profile_opt { get; set; }
            public string ZPATH { get; set; }
            public string ZPICTUREID { get; set; }
            public string profile_backup_path { get; set; }
            public string profile_path { get; set; }
            public string profile_thumb_backup_path { get; set; }
            public string profile_thumb_path { get; set; }
            public string ZCONTACTIDENTIFIER { get; set; }
        }

        /// <summary>
        /// Shape of each message file named in a session's msg_file_list.
        /// </summary>
        public class WhatsAppMessageFileJsonInfo
        {
            public Message[] messages { get; set; }
        }

        /// <summary>
        /// One message record; ParseJsonInfo reads type, text, media_backup, title, media_path,
        /// ZISFROMME, ZMESSAGESTATUS and send_date from it.
        /// </summary>
        public class Message
        {
            public int ZFLAGS { get; set; }
            public int ZGROUPEVENTTYPE { get; set; }
            public int ZISFROMME { get; set; }
            public float ZMESSAGEDATE { get; set; }
            public int ZMESSAGEERRORSTATUS { get; set; }
            /// <summary>
            /// Read together with ZISFROMME to choose SendFail, Draft, Sent or Received.
            /// </summary>
            public int ZMESSAGESTATUS { get; set; }
            public int ZMESSAGETYPE { get; set; }
            public string ZSTANZAID { get; set; }
            public int Z_ENT { get; set; }
            public int Z_OPT { get; set; }
            public string from_id { get; set; }
            public double send_date { get; set; }
            public string text { get; set; }
            /// <summary>
            /// Held as a string in the JSON and parsed to an int by ParseJsonInfo, which keeps -1
            /// when parsing fails.
            /// </summary>
            public string type { get; set; }
            public string to_id { get; set; }
            public int ZMESSAGEINFO { get; set; }
            public int has_msg_info { get; set; }
            public int info_ent { get; set; }
            public int info_opt { get; set; }
            public float ZASPECTRATIO { get; set; }
            public int ZFILESIZE { get; set; }
            public float ZHACCURACY { get; set; }
            public float ZLATITUDE { get; set; }
            public float ZLONGITUDE { get; set; }
            public int ZMEDIAITEM { get; set; }
            public int ZMEDIAORIGIN { get; set; }
            public string ZXMPPTHUMBPATH { get; set; }
            public int duration { get; set; }
            public string media_backup { get; set; }
            public int media_ent { get; set; }
            public int media_opt { get; set; }
            public string media_path { get; set; }
            public string media_thumb_backup { get; set; }
            public string media_thumb_path { get; set; }
            public string ZVCARDNAME { get; set; }
            public string ZVCARDSTRING { get; set; }
            public string ZAUTHORNAME { get; set; }
            public float ZMEDIAURLDATE { get; set; }
            public float ZDATE { get; set; }
            public string ZSENDERJID { get; set; }
            public int ZTRUSTEDWHENINDEXED { get; set; }
            public string ZWHATSAPPID { get; set; }
            public int is_vcard { get; set; }
            public int vcard_ent { get; set; }
            public int vcard_is_from_me { get; set; }
            public int vcard_opt { get; set; }
            public int ZCLOUDSTATUS { get; set; }
            public string ZMEDIALOCALPATH { get; set; }
            public string ZMEDIAURL { get; set; }
            public string ZMEDIASECTIONID { get; set; }
            public string summary { get; set; }
            public string title { get; set; }
            public string[] url_links { get; set; }
            public int ZPARENTMESSAGE { get; set; }
            public int ZLASTSESSION { get; set; }
            public int ZSTARRED { get; set; }
        }
    }
}
