/*
 * Turns a Viber backup's Contacts.data into one account of chat sessions. Each ZCONVERSATION row
 * becomes a session keyed by Z_PK. Each ZVIBERMESSAGE row, joined to its sender's phone entry and
 * its attachment, then becomes a message in that session. Received messages also name unnamed
 * conversations and fill group member lists, and messages with an attachment take its type and its
 * file from Attachments/.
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
    /// Viber: Contacts.data (ZCONVERSATION, ZVIBERMESSAGE, ZPHONENUMBER, ZATTACHMENT); attachments
    /// under Attachments/&lt;name&gt;.
    /// </summary>
    public class AnalysisViberViewModel<T> : AnalysisBackupViewModel<T>
        where T : AnalysisViewData, new()
    {
        /// <summary>
        /// Backup domain for both the database lookup and the attachment lookups.
        /// </summary>
        private const string Domain = "AppDomain-com.viber";

        private static readonly Dictionary<string, EnumMsgContentType> AttachmentTypes = new Dictionary<string, EnumMsgContentType>
        {
            { "picture", EnumMsgContentType.Picture }, { "video", EnumMsgContentType.Video }, { "sticker", EnumMsgContentType.Sticker },
            { "voice", EnumMsgContentType.Voice }, { "file", EnumMsgContentType.File }
        };

        protected override bool ParseBackup(string path)
        {
            string database = FindBackupFile(Domain, "Contacts.data");
            if (database == null)
            {
                return false;
            }
            Dictionary<long, ChatSessionBase> sessions = new Dictionary<long, ChatSessionBase>();
            foreach (DataRow row in Query(database, "SELECT Z_PK, ZNAME, ZGROUPID FROM ZCONVERSATION").Rows)
            {
                // Any nonzero ZGROUPID marks a group chat.
                sessions[Number(row, "Z_PK")] = new ChatSessionBase { DisplayName = Text(row, "ZNAME"), IsGroup = Number(row, "ZGROUPID") != 0 };
            }
            // The LEFT JOINs keep messages with no sender phone entry or no attachment; those
            // joined columns are then NULL.
            foreach (DataRow row in Query(database, "SELECT m.ZCONVERSATION, m.ZDATE, m.ZSTATE, m.ZTEXT, p.ZNAME AS ZSENDER, p.ZPHONE, a.ZNAME AS ZFILE, a.ZTYPE FROM ZVIBERMESSAGE m LEFT JOIN ZPHONENUMBER p ON p.Z_PK = m.ZPHONENUMINDEX LEFT JOIN ZATTACHMENT a ON a.Z_PK = m.ZATTACHMENT").Rows)
            {
                CheckStopped();
                ChatSessionBase session;
                if (!sessions.TryGetValue(Number(row, "ZCONVERSATION"), out session))
                {
                    continue;
                }
                // Only a ZSTATE of exactly received counts as incoming; any other state, null
                // included, is taken as sent by the owner, whose FromUserID stays null.
                bool received = Text(row, "ZSTATE") == "received";
                string sender = Text(row, "ZSENDER") ?? Text(row, "ZPHONE");
                ChatMessageBase msg = new ChatMessageBase
                {
                    MessageType = EnumMsgContentType.Text,
                    MessageText = Text(row, "ZTEXT"),
                    IsFromMe = !received,
                    SendTime = FromAppleTime(row, "ZDATE"),
                    FromUserID = received ? Text(row, "ZPHONE") : null
                };
                if (received && sender != null)
                {
                    // A conversation with no ZNAME is named after the first received sender; later
                    // senders leave that name unchanged.
                    session.DisplayName = session.DisplayName ?? sender;
                    if (session.IsGroup && !session.MemberInfos.Contains(sender))
                    {
                        session.MemberInfos.Add(sender);
                    }
                }
                string file = Text(row, "ZFILE");
                if (file != null)
                {
                    EnumMsgContentType type;
                    // The ?? keeps a null key out of TryGetValue, which throws on null; an unknown
                    // or missing ZTYPE falls back to File.
                    msg.MessageType = AttachmentTypes.TryGetValue(Text(row, "ZTYPE") ?? "", out type) ? type : EnumMsgContentType.File;
                    SetAttachment(msg, FindBackupFile(Domain, "%Attachments/" + file), file);
                }
                session.Messages.Add(msg);
            }
            AddAccount(sessions.Values);
            return true;
        }
    }
}
