/*
 * Turns a LINE Android backup's naver_line database into one account of chat sessions. Contact and
 * group names are read into an id-to-name map first. Each chat row then becomes a session named
 * from that map. Each chat_history row then becomes a message in its chat's session, adding
 * senders to group member lists and linking non-text messages to files under chats/<chat
 * id>/messages/. The steps must run in this order, since each looks up what the step before built.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.ViewDataItemModels;
using ICareFone.ViewModel.ViewDataModels;

namespace ICareFone.ViewModel.ViewModels.Analysis
{
    /// <summary>
    /// LINE of an Android backup folder: the naver_line database (chat, chat_history, contacts,
    /// groups); attachments under chats/&lt;chat id&gt;/messages/&lt;server id&gt;.
    /// </summary>
    public class AnalysisLine_AndroidViewModel<T> : AnalysisBackupViewModel<T>
        where T : AnalysisViewData, new()
    {
        /// <summary>
        /// attachement_type codes mapped to content types; a code not listed here is left to
        /// MessageType.
        /// </summary>
        private static readonly Dictionary<long, EnumMsgContentType> MessageTypes = new Dictionary<long, EnumMsgContentType>
        {
            { 0, EnumMsgContentType.Text }, { 1, EnumMsgContentType.Picture }, { 2, EnumMsgContentType.Video }, { 3, EnumMsgContentType.Audio },
            { 7, EnumMsgContentType.Sticker }, { 13, EnumMsgContentType.Contact }, { 14, EnumMsgContentType.File }, { 15, EnumMsgContentType.Location }
        };

        protected override bool ParseBackup(string path)
        {
            string database = FindBackupFile(null, "naver_line");
            if (database == null)
            {
                return false;
            }
            Dictionary<string, string> names = new Dictionary<string, string>();
            // Contacts and groups share one id-to-name map; when an id repeats, the row read last
            // keeps its name.
            foreach (DataRow row in Query(database, "SELECT m_id AS id, name FROM contacts UNION ALL SELECT id, name FROM groups").Rows)
            {
                names[Text(row, "id")] = Text(row, "name");
            }
            Dictionary<string, ChatSessionBase> sessions = new Dictionary<string, ChatSessionBase>();
            foreach (DataRow row in Query(database, "SELECT chat_id, chat_name, type FROM chat").Rows)
            {
                string id = Text(row, "chat_id");
                string name;
                // The name falls back from chat_name to the name map to the bare chat id; only
                // type 1 is a one-to-one chat, and any other type counts as a group.
                sessions[id] = new ChatSessionBase { DisplayName = Text(row, "chat_name") ?? (names.TryGetValue(id, out name) ? name : id), IsGroup = Number(row, "type") != 1 };
            }
            foreach (DataRow row in Query(database, "SELECT chat_id, server_id, from_mid, content, created_time, attachement_type FROM chat_history").Rows)
            {
                CheckStopped();
                ChatSessionBase session;
                // History rows whose chat is not in the chat table are dropped.
                if (!sessions.TryGetValue(Text(row, "chat_id"), out session))
                {
                    continue;
                }
                EnumMsgContentType type = MessageType(MessageTypes, Number(row, "attachement_type"));
                string from = Text(row, "from_mid");
                // A null from_mid marks the owner's own message, so FromUserID stays null for it.
                ChatMessageBase msg = new ChatMessageBase
                {
                    MessageType = type,
                    IsFromMe = from == null,
                    SendTime = FromUnixMilliseconds(row, "created_time"),
                    FromUserID = from
                };
                string member;
                // Only group chats list members, only senders found in the name map, and each name
                // only once.
                if (session.IsGroup && from != null && names.TryGetValue(from, out member) && !session.MemberInfos.Contains(member))
                {
                    session.MemberInfos.Add(member);
                }
                if (type == EnumMsgContentType.Text)
                {
                    msg.MessageText = Text(row, "content");
                }
                else
                {
                    string id = Text(row, "server_id");
                    // For chat c1 and server id 42 the file sought is chats/c1/messages/42; its
                    // shown name is content, or the server id when content is null.
                    SetAttachment(msg, FindBackupFile(null, "chats/" + Text(row, "chat_id") + "/messages/" + id), Text(row, "content") ?? id);
                }
                session.Messages.Add(msg);
            }
            AddAccount(sessions.Values);
            return true;
        }
    }
}
