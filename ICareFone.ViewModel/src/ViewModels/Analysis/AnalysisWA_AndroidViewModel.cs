/*
 * Turns a WhatsApp Android backup folder into one account of chat sessions. The optional wa.db
 * supplies jid-to-name pairs. msgstore.db supplies chats, joined to their jid, and messages,
 * joined to their media and sender jid, and each message is added to its chat's session. Group
 * chats gather member names, and media is looked for first under the backup folder, then through
 * FindBackupFile.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.ViewDataItemModels;
using ICareFone.ViewModel.ViewDataModels;

namespace ICareFone.ViewModel.ViewModels.Analysis
{
    /// <summary>
    /// WhatsApp of an Android backup folder: the decrypted msgstore.db (chats, messages, media) and,
    /// when present, wa.db for the contacts' names; media paths are relative to the folder.
    /// </summary>
    public class AnalysisWA_AndroidViewModel<T> : AnalysisBackupViewModel<T>
        where T : AnalysisViewData, new()
    {
        /// <summary>
        /// message_type codes; 7 (Tip) also makes the message a system message.
        /// </summary>
        private static readonly Dictionary<long, EnumMsgContentType> MessageTypes = new Dictionary<long, EnumMsgContentType>
        {
            { 0, EnumMsgContentType.Text }, { 1, EnumMsgContentType.Picture }, { 2, EnumMsgContentType.Audio }, { 3, EnumMsgContentType.Video },
            { 4, EnumMsgContentType.Contact }, { 5, EnumMsgContentType.Location }, { 7, EnumMsgContentType.Tip }, { 9, EnumMsgContentType.Document },
            { 13, EnumMsgContentType.GifImage }, { 20, EnumMsgContentType.Sticker }
        };

        protected override bool ParseBackup(string path)
        {
            string msgstore = FindBackupFile(null, "msgstore.db");
            if (msgstore == null)
            {
                return false;
            }
            Dictionary<string, string> names = new Dictionary<string, string>();
            // wa.db is optional; without it the name map stays empty, and chats and members fall
            // back to raw jids.
            string wa = FindBackupFile(null, "wa.db");
            if (wa != null)
            {
                foreach (DataRow row in Query(wa, "SELECT jid, display_name FROM wa_contacts WHERE display_name IS NOT NULL").Rows)
                {
                    names[Text(row, "jid")] = Text(row, "display_name");
                }
            }
            Dictionary<long, ChatSessionBase> sessions = new Dictionary<long, ChatSessionBase>();
            foreach (DataRow row in Query(msgstore, "SELECT c._id, c.subject, j.raw_string FROM chat c JOIN jid j ON j._id = c.jid_row_id").Rows)
            {
                string jid = Text(row, "raw_string");
                string name;
                sessions[Number(row, "_id")] = new ChatSessionBase { DisplayName = Text(row, "subject") ?? (names.TryGetValue(jid, out name) ? name : jid), IsGroup = jid.EndsWith("@g.us") };
            }
            // The LEFT JOINs keep messages without media or without a sender jid.
            DataTable messages = Query(msgstore, "SELECT m.chat_row_id, m.from_me, m.timestamp, m.message_type, m.text_data, s.raw_string AS sender, mm.file_path, mm.media_name, mm.media_duration FROM message m LEFT JOIN message_media mm ON mm.message_row_id = m._id LEFT JOIN jid s ON s._id = m.sender_jid_row_id");
            foreach (DataRow row in messages.Rows)
            {
                CheckStopped();
                ChatSessionBase session;
                if (!sessions.TryGetValue(Number(row, "chat_row_id"), out session))
                {
                    continue;
                }
                EnumMsgContentType type = MessageType(MessageTypes, Number(row, "message_type"));
                ChatMessageBase msg = new ChatMessageBase
                {
                    MessageType = type,
                    MessageText = Text(row, "text_data"),
                    IsFromMe = Number(row, "from_me") == 1,
                    IsSystemMessage = type == EnumMsgContentType.Tip,
                    SendTime = FromUnixMilliseconds(row, "timestamp"),
                    FromUserID = Text(row, "sender"),
                    SecondDuration = Number(row, "media_duration")
                };
                if (session.IsGroup && msg.FromUserID != null)
                {
                    string member;
                    // Members are listed by contact name when wa.db has one, else by raw jid, each
                    // only once.
                    member = names.TryGetValue(msg.FromUserID, out member) ? member : msg.FromUserID;
                    if (!session.MemberInfos.Contains(member))
                    {
                        session.MemberInfos.Add(member);
                    }
                }
                string media = Text(row, "file_path");
                // A null or empty file_path means the message has no attachment.
                if (!string.IsNullOrEmpty(media))
                {
                    // file_path is relative to the backup folder: Media/x.jpg is tried as
                    // <path>/Media/x.jpg first, and only looked up through FindBackupFile when
                    // that file is missing; the shown name is media_name, else the path's file
                    // name.
                    string file = Path.Combine(path, media);
                    SetAttachment(msg, File.Exists(file) ? file : FindBackupFile(null, media), Text(row, "media_name") ?? Path.GetFileName(media));
                }
                session.Messages.Add(msg);
            }
            AddAccount(sessions.Values);
            return true;
        }
    }
}
