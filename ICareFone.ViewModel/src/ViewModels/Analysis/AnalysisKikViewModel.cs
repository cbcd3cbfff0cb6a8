/*
 * Reads Kik's kik.sqlite from the backup into one unnamed account, with one chat per ZKIKUSER row.
 * Each message row comes joined with its attachment row, and a message that has attachment content
 * becomes a picture pointing at the file under attachments/. Returns false only when the backup
 * has no kik.sqlite.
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
    /// Kik: kik.sqlite (ZKIKUSER, ZKIKMESSAGE, ZKIKATTACHMENT), one chat per contact; attachments
    /// (pictures) under attachments/&lt;content id&gt;.
    /// </summary>
    public class AnalysisKikViewModel<T> : AnalysisBackupViewModel<T>
        where T : AnalysisViewData, new()
    {
        /// <summary>
        /// In a folder without Manifest.db, DomainFiles ignores the domain and searches the whole
        /// folder.
        /// </summary>
        private const string Domain = "AppDomain-com.kik.chat";

        /// <summary>
        /// ZKIKMESSAGE.ZTYPE of a received message; the others are sent.
        /// </summary>
        private const long Received = 1;

        protected override bool ParseBackup(string path)
        {
            string database = FindBackupFile(Domain, "kik.sqlite");
            if (database == null)
            {
                return false;
            }
            // Both maps are keyed by ZKIKUSER.Z_PK, the value that ZKIKMESSAGE.ZUSER refers to.
            Dictionary<long, ChatSessionBase> sessions = new Dictionary<long, ChatSessionBase>();
            Dictionary<long, string> ids = new Dictionary<long, string>();
            foreach (DataRow row in Query(database, "SELECT Z_PK, ZDISPLAYNAME, ZUSERNAME, ZJID FROM ZKIKUSER").Rows)
            {
                string jid = Text(row, "ZJID");
                ids[Number(row, "Z_PK")] = jid;
                // The name falls back from display name to user name to jid; any jid containing
                // "_g" marks a group, and a null jid counts as empty.
                sessions[Number(row, "Z_PK")] = new ChatSessionBase { DisplayName = Text(row, "ZDISPLAYNAME") ?? Text(row, "ZUSERNAME") ?? jid, IsGroup = (jid ?? "").Contains("_g") };
            }
            foreach (DataRow row in Query(database, "SELECT m.ZUSER, m.ZBODY, m.ZTIMESTAMP, m.ZTYPE, a.ZCONTENT FROM ZKIKMESSAGE m LEFT JOIN ZKIKATTACHMENT a ON a.ZMESSAGE = m.Z_PK").Rows)
            {
                CheckStopped();
                ChatSessionBase session;
                // A message whose ZUSER has no user row is dropped.
                if (!sessions.TryGetValue(Number(row, "ZUSER"), out session))
                {
                    continue;
                }
                bool received = Number(row, "ZTYPE") == Received;
                ChatMessageBase msg = new ChatMessageBase
                {
                    MessageType = EnumMsgContentType.Text,
                    MessageText = Text(row, "ZBODY"),
                    IsFromMe = !received,
                    SendTime = FromAppleTime(row, "ZTIMESTAMP"),
                    FromUserID = received ? ids[Number(row, "ZUSER")] : null
                };
                string content = Text(row, "ZCONTENT");
                if (content != null)
                {
                    msg.MessageType = EnumMsgContentType.Picture;
                    // The '%' lets any folder precede attachments/<content>. If no file is found,
                    // SetAttachment leaves FilePath empty, so SortOutItems files the picture under
                    // no media category.
                    SetAttachment(msg, FindBackupFile(Domain, "%attachments/" + content), content);
                }
                session.Messages.Add(msg);
            }
            AddAccount(sessions.Values);
            // True once the database exists, even when it holds no messages.
            return true;
        }
    }
}
