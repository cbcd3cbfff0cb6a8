/*
 * Reads LINE's Line.sqlite databases from the backup, one account per P_<mid> store folder. For
 * each store, user and group names name the chats; messages come joined to their sender. Text and
 * tip messages keep their text, and every other kind points at its attachment. Returns true only
 * when at least one store was read.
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
    /// LINE of an iPhone backup: one account per PrivateStore/P_&lt;mid&gt; folder, each with its
    /// Line.sqlite (ZCHAT, ZMESSAGE, ZUSER, ZGROUP); attachments under Message Attachments/&lt;chat&gt;/&lt;message id&gt;.
    /// </summary>
    public class AnalysisLineViewModel<T> : AnalysisBackupViewModel<T>
        where T : AnalysisViewData, new()
    {
        private const string Domain = "AppDomainGroup-group.com.linecorp.line";

        private const string StoreFolder = "Library/Application Support/PrivateStore/";

        private static readonly Dictionary<long, EnumMsgContentType> MessageTypes = new Dictionary<long, EnumMsgContentType>
        {
            { 0, EnumMsgContentType.Text }, { 1, EnumMsgContentType.Picture }, { 2, EnumMsgContentType.Video }, { 3, EnumMsgContentType.Audio },
            { 7, EnumMsgContentType.Sticker }, { 13, EnumMsgContentType.Contact }, { 14, EnumMsgContentType.File }, { 15, EnumMsgContentType.Location },
            { 18, EnumMsgContentType.Tip }
        };

        protected override bool ParseBackup(string path)
        {
            // Matches paths such as Library/Application
            // Support/PrivateStore/P_abc/Messages/Line.sqlite, shortest path first.
            foreach (KeyValuePair<string, string> database in FindBackupFiles(Domain, StoreFolder + "P_%/Messages/Line.sqlite"))
            {
                // With that example, store is ".../PrivateStore/P_abc" and owner is "P_abc".
                string store = database.Key.Substring(0, database.Key.IndexOf("/Messages/"));
                string owner = store.Substring(store.LastIndexOf('/') + 1);
                Dictionary<string, string> names = new Dictionary<string, string>();
                // Users and groups share one name map; a later row with the same id replaces the
                // earlier name.
                foreach (DataRow row in Query(database.Value, "SELECT ZMID AS id, ZNAME FROM ZUSER UNION ALL SELECT ZID AS id, ZNAME FROM ZGROUP").Rows)
                {
                    names[Text(row, "id")] = Text(row, "ZNAME");
                }
                Dictionary<long, ChatSessionBase> sessions = new Dictionary<long, ChatSessionBase>();
                Dictionary<long, string> chatIds = new Dictionary<long, string>();
                foreach (DataRow row in Query(database.Value, "SELECT Z_PK, ZMID, ZTYPE FROM ZCHAT").Rows)
                {
                    string mid = Text(row, "ZMID");
                    string name;
                    chatIds[Number(row, "Z_PK")] = mid;
                    // A chat takes its partner's or group's name, or its mid when there is none.
                    // Any ZTYPE other than 0 makes it a group.
                    sessions[Number(row, "Z_PK")] = new ChatSessionBase { DisplayName = names.TryGetValue(mid, out name) && name != null ? name : mid, IsGroup = Number(row, "ZTYPE") != 0 };
                }
                // The LEFT JOIN gives a message with no matching sender a null ZMID, and such a
                // message is counted as the owner's own (IsFromMe).
                foreach (DataRow row in Query(database.Value, "SELECT m.ZCHAT, m.ZID, m.ZTEXT, m.ZTIMESTAMP, m.ZCONTENTTYPE, u.ZMID, u.ZNAME FROM ZMESSAGE m LEFT JOIN ZUSER u ON u.Z_PK = m.ZSENDER").Rows)
                {
                    CheckStopped();
                    ChatSessionBase session;
                    if (!sessions.TryGetValue(Number(row, "ZCHAT"), out session))
                    {
                        continue;
                    }
                    // A content type missing from MessageTypes is read as text.
                    EnumMsgContentType type = MessageType(MessageTypes, Number(row, "ZCONTENTTYPE"));
                    ChatMessageBase msg = new ChatMessageBase
                    {
                        MessageType = type,
                        IsFromMe = row["ZMID"] == System.DBNull.Value,
                        IsSystemMessage = type == EnumMsgContentType.Tip,
                        SendTime = FromUnixMilliseconds(row, "ZTIMESTAMP"),
                        FromUserID = Text(row, "ZMID")
                    };
                    // Each distinct sender name of a group is added once; SortOutItems later joins
                    // these into the member list.
                    if (session.IsGroup && Text(row, "ZNAME") != null && !session.MemberInfos.Contains(Text(row, "ZNAME")))
                    {
                        session.MemberInfos.Add(Text(row, "ZNAME"));
                    }
                    if (type == EnumMsgContentType.Text || type == EnumMsgContentType.Tip)
                    {
                        // For other kinds ZTEXT is used as the attachment's name, since its
                        // extension gives FileExtention.
                        msg.MessageText = Text(row, "ZTEXT");
                    }
                    else
                    {
                        string id = Text(row, "ZID");
                        // The path is <store>/Message Attachments/<chat mid>/<message id>. When
                        // ZTEXT is null the id is the name, so the extension is empty.
                        SetAttachment(msg, FindBackupFile(Domain, store + "/Message Attachments/" + chatIds[Number(row, "ZCHAT")] + "/" + id), Text(row, "ZTEXT") ?? id);
                    }
                    session.Messages.Add(msg);
                }
                // "P_abc" gives the account name "abc"; AddAccount keeps only chats that hold
                // messages.
                AddAccount(sessions.Values, owner.Substring(2));
            }
            return ViewData.Accounts.Count > 0;
        }
    }
}
