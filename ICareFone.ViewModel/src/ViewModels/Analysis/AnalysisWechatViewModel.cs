/*
 * Reads every WeChat account database (Documents/<folder>/DB/MM.sqlite) in the backup into its own
 * account. For each database, the Friend table gives an MD5-to-user-name map and a
 * user-name-to-nickname map. Each table named Chat_ plus 32 hex digits is one session, and its
 * hash is matched back to a user name through the first map. Group messages from others carry
 * their sender ahead of the text, which is split off. Pictures, voice and video are linked to
 * files built from the chat hash and MesLocalID. The result is true when ViewData.Accounts holds
 * any account afterwards.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.ViewDataItemModels;
using ICareFone.ViewModel.ViewDataModels;

namespace ICareFone.ViewModel.ViewModels.Analysis
{
    /// <summary>
    /// WeChat: one account per Documents/&lt;account hash&gt;/DB/MM.sqlite; each chat is a table
    /// Chat_&lt;md5 of the contact's user name&gt;, the names come from Friend; media under
    /// Img|Audio|Video/&lt;chat hash&gt;/&lt;local id&gt;.pic|.aud|.mp4.
    /// </summary>
    public class AnalysisWechatViewModel<T> : AnalysisBackupViewModel<T>
        where T : AnalysisViewData, new()
    {
        private const string Domain = "AppDomain-com.tencent.xin";

        /// <summary>
        /// Only lowercase hex digits, as Md5 below writes them, so hashes of Friend user names can
        /// match table names.
        /// </summary>
        private static readonly Regex ChatTable = new Regex("^Chat_([0-9a-f]{32})$");

        private static readonly Dictionary<long, EnumMsgContentType> MessageTypes = new Dictionary<long, EnumMsgContentType>
        {
            { 1, EnumMsgContentType.Text }, { 3, EnumMsgContentType.Picture }, { 34, EnumMsgContentType.Voice }, { 42, EnumMsgContentType.VCard },
            { 43, EnumMsgContentType.Video }, { 47, EnumMsgContentType.Sticker }, { 48, EnumMsgContentType.Location }, { 49, EnumMsgContentType.File },
            { 10000, EnumMsgContentType.Tip }, { 10002, EnumMsgContentType.Tip }
        };

        /// <summary>
        /// {0} is the chat hash and {1} the MesLocalID; only these three types get an attachment.
        /// </summary>
        private static readonly Dictionary<EnumMsgContentType, string> MediaFiles = new Dictionary<EnumMsgContentType, string>
        {
            { EnumMsgContentType.Picture, "Img/{0}/{1}.pic" }, { EnumMsgContentType.Voice, "Audio/{0}/{1}.aud" }, { EnumMsgContentType.Video, "Video/{0}/{1}.mp4" }
        };

        protected override bool ParseBackup(string path)
        {
            foreach (KeyValuePair<string, string> database in FindBackupFiles(Domain, "Documents/%/DB/MM.sqlite"))
            {
                // Key is the database's path in the backup: Documents/abc/DB/MM.sqlite gives the
                // account folder Documents/abc/, used for media paths and the account name; Value
                // is what gets queried.
                string accountFolder = database.Key.Substring(0, database.Key.Length - "DB/MM.sqlite".Length);
                Dictionary<string, string> users = new Dictionary<string, string>();
                Dictionary<string, string> names = new Dictionary<string, string>();
                // Without a Friend table both maps stay empty and each chat is named by its hash.
                if (HasTable(database.Value, "Friend"))
                {
                    foreach (DataRow row in Query(database.Value, "SELECT UsrName, NickName FROM Friend").Rows)
                    {
                        string user = Text(row, "UsrName");
                        users[Md5(user)] = user;
                        names[user] = Text(row, "NickName") ?? user;
                    }
                }
                List<ChatSessionBase> sessions = new List<ChatSessionBase>();
                // The underscore is escaped because LIKE treats _ as any one character; the regex
                // below then keeps only the exact Chat_<32 hex> form.
                foreach (DataRow table in Query(database.Value, "SELECT name FROM sqlite_master WHERE type = 'table' AND name LIKE 'Chat\\_%' ESCAPE '\\'").Rows)
                {
                    Match match = ChatTable.Match(Text(table, "name"));
                    if (!match.Success)
                    {
                        continue;
                    }
                    string hash = match.Groups[1].Value;
                    string user;
                    // With no Friend entry the hash itself is used as the user name, so such a
                    // chat is named by its hash and is never taken as a group.
                    user = users.TryGetValue(hash, out user) ? user : hash;
                    ChatSessionBase session = new ChatSessionBase { DisplayName = names.ContainsKey(user) ? names[user] : user, IsGroup = user.EndsWith("@chatroom") };
                    // The table name is the regex match, so only Chat_ and 32 hex digits reach the
                    // SQL.
                    foreach (DataRow row in Query(database.Value, "SELECT MesLocalID, CreateTime, Message, Des, Type FROM " + match.Value).Rows)
                    {
                        CheckStopped();
                        EnumMsgContentType type = MessageType(MessageTypes, Number(row, "Type"));
                        string text = Text(row, "Message");
                        // Des 0 is the owner's message; otherwise the sender is the chat's user,
                        // unless a group prefix below names another one.
                        bool fromMe = Number(row, "Des") == 0;
                        string sender = fromMe ? null : user;
                        // In a group, another member's text reads sender, colon, newline, body:
                        // wxid_a:\nhi gives sender wxid_a and text hi. colon > 0 ignores a text
                        // that starts with the separator.
                        int colon = text == null ? -1 : text.IndexOf(":\n");
                        if (session.IsGroup && !fromMe && colon > 0)
                        {
                            sender = text.Substring(0, colon);
                            text = text.Substring(colon + 2);
                            string member = names.ContainsKey(sender) ? names[sender] : sender;
                            if (!session.MemberInfos.Contains(member))
                            {
                                session.MemberInfos.Add(member);
                            }
                        }
                        ChatMessageBase msg = new ChatMessageBase
                        {
                            MessageType = type,
                            IsFromMe = fromMe,
                            IsSystemMessage = type == EnumMsgContentType.Tip,
                            SendTime = System.DateTimeOffset.FromUnixTimeSeconds(Number(row, "CreateTime")).LocalDateTime,
                            FromUserID = sender,
                            MessageText = type == EnumMsgContentType.Text || type == EnumMsgContentType.Tip ? text : null
                        };
                        string media;
                        if (MediaFiles.TryGetValue(type, out media))
                        {
                            // A picture in chat h with MesLocalID 5 becomes Img/h/5.pic under the
                            // account folder.
                            media = string.Format(media, hash, Number(row, "MesLocalID"));
                            SetAttachment(msg, FindBackupFile(Domain, accountFolder + media), System.IO.Path.GetFileName(media));
                        }
                        session.Messages.Add(msg);
                    }
                    sessions.Add(session);
                }
                // The account is named by the last segment of its folder: Documents/abc/ gives
                // abc.
                AddAccount(sessions, accountFolder.TrimEnd('/').Split('/').Last());
            }
            return ViewData.Accounts.Count > 0;
        }

        private static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                // Lowercase hex of the MD5 of the UTF-8 text; a null user name is hashed as an
                // empty string.
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty)).Select(b => b.ToString("x2")));
            }
        }
    }
}
