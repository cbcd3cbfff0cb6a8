/*
 * Turns an iPhone WhatsApp backup into one account. ZWACHATSESSION rows become sessions keyed by
 * Z_PK, and ZWAGROUPMEMBER rows fill their member lists. Each ZWAMESSAGE row, joined to its media
 * item and group member, becomes a message in its session. Group notices become NoGroupMessageBase
 * objects typed by their event, and media is found under Message/ in Domain. Address-book contacts
 * from ContactsV2.sqlite are added to the account's users after the sessions.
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
    /// WhatsApp of an iPhone backup: ChatStorage.sqlite (chats, messages, media, group members) and
    /// ContactsV2.sqlite (address-book contacts) of the app's shared group; media under Message/.
    /// </summary>
    public class AnalysisWhatsAppViewModel<T> : AnalysisBackupViewModel<T>
        where T : AnalysisViewData, new()
    {
        /// <summary>
        /// ZMESSAGETYPE codes; 6 and 10 are notices, and a notice in a group may be turned into a
        /// group event below.
        /// </summary>
        private static readonly Dictionary<long, EnumMsgContentType> MessageTypes = new Dictionary<long, EnumMsgContentType>
        {
            { 0, EnumMsgContentType.Text }, { 1, EnumMsgContentType.Picture }, { 2, EnumMsgContentType.Video }, { 3, EnumMsgContentType.Audio },
            { 4, EnumMsgContentType.Contact }, { 5, EnumMsgContentType.Location }, { 6, EnumMsgContentType.Tip }, { 7, EnumMsgContentType.Text },
            { 8, EnumMsgContentType.Document }, { 10, EnumMsgContentType.Tip }, { 11, EnumMsgContentType.GifImage }, { 15, EnumMsgContentType.Sticker }
        };

        /// <summary>
        /// ZGROUPEVENTTYPE of a group notice (message type 6): renamed, joined by link, added, you
        /// added, left, removed, created, broadcast created.
        /// </summary>
        private static readonly Dictionary<long, EnumMsgContentType> GroupEvents = new Dictionary<long, EnumMsgContentType>
        {
            { 1, EnumMsgContentType.RenameGroup }, { 2, EnumMsgContentType.Membernumber }, { 3, EnumMsgContentType.Add }, { 4, EnumMsgContentType.AddYourExternalsShareTheLinkAddToGroup },
            { 5, EnumMsgContentType.Exit }, { 6, EnumMsgContentType.Creatremovemember }, { 7, EnumMsgContentType.Newbuildmultipeopledialogue }, { 8, EnumMsgContentType.CreateGroupBroadcast }
        };

        /// <summary>
        /// The backup domain of the app's shared group.
        /// </summary>
        protected virtual string Domain
        {
            // Every file lookup goes through this domain, so an override moves the whole parse to
            // another app's group.
            get { return "AppDomainGroup-group.net.whatsapp.WhatsApp.shared"; }
        }

        protected override bool ParseBackup(string path)
        {
            string chatStorage = FindBackupFile(Domain, "ChatStorage.sqlite");
            if (chatStorage == null)
            {
                return false;
            }
            Dictionary<long, ChatSessionBase> sessions = new Dictionary<long, ChatSessionBase>();
            foreach (DataRow row in Query(chatStorage, "SELECT Z_PK, ZCONTACTJID, ZPARTNERNAME, ZSESSIONTYPE FROM ZWACHATSESSION").Rows)
            {
                string jid = Text(row, "ZCONTACTJID");
                // A chat is a group when ZSESSIONTYPE is 1 or its jid ends in @g.us; a null jid is
                // tested as empty. The name falls back from ZPARTNERNAME to the jid.
                sessions[Number(row, "Z_PK")] = new ChatSessionBase { DisplayName = Text(row, "ZPARTNERNAME") ?? jid, IsGroup = Number(row, "ZSESSIONTYPE") == 1 || (jid ?? "").EndsWith("@g.us") };
            }
            // Every member row of a known session is added, with no check for groups or repeats;
            // ZCONTACTNAME is preferred over the jid.
            foreach (DataRow row in Query(chatStorage, "SELECT ZCHATSESSION, ZMEMBERJID, ZCONTACTNAME FROM ZWAGROUPMEMBER").Rows)
            {
                ChatSessionBase session;
                if (sessions.TryGetValue(Number(row, "ZCHATSESSION"), out session))
                {
                    session.MemberInfos.Add(Text(row, "ZCONTACTNAME") ?? Text(row, "ZMEMBERJID"));
                }
            }
            // The LEFT JOINs keep messages with no media item or no group member.
            DataTable messages = Query(chatStorage, "SELECT m.ZCHATSESSION, m.ZISFROMME, m.ZMESSAGEDATE, m.ZMESSAGETYPE, m.ZTEXT, m.ZFROMJID, m.ZGROUPEVENTTYPE, g.ZMEMBERJID, g.ZCONTACTNAME, i.ZMEDIALOCALPATH, i.ZTITLE, i.ZMOVIEDURATION FROM ZWAMESSAGE m LEFT JOIN ZWAMEDIAITEM i ON i.Z_PK = m.ZMEDIAITEM LEFT JOIN ZWAGROUPMEMBER g ON g.Z_PK = m.ZGROUPMEMBER");
            foreach (DataRow row in messages.Rows)
            {
                CheckStopped();
                ChatSessionBase session;
                if (!sessions.TryGetValue(Number(row, "ZCHATSESSION"), out session))
                {
                    continue;
                }
                EnumMsgContentType type = MessageType(MessageTypes, Number(row, "ZMESSAGETYPE"));
                ChatMessageBase msg = new ChatMessageBase();
                // Only a notice in a group whose ZGROUPEVENTTYPE is in GroupEvents is replaced;
                // for example, type 6 with event 5 becomes an Exit notice. Other notices stay Tip.
                if (type == EnumMsgContentType.Tip && session.IsGroup && GroupEvents.ContainsKey(Number(row, "ZGROUPEVENTTYPE")))
                {
                    // A group notice: its text is the new name or the member concerned.
                    msg = new NoGroupMessageBase { text = Text(row, "ZTEXT") };
                    type = GroupEvents[Number(row, "ZGROUPEVENTTYPE")];
                }
                // These fields are set after the possible replacement, so they land on the object
                // that is added.
                msg.MessageType = type;
                msg.MessageText = Text(row, "ZTEXT");
                msg.IsFromMe = Number(row, "ZISFROMME") == 1;
                // A group notice's type is no longer Tip, hence the second test.
                msg.IsSystemMessage = type == EnumMsgContentType.Tip || msg is NoGroupMessageBase;
                msg.SendTime = FromAppleTime(row, "ZMESSAGEDATE");
                // A group notice names who did it as the viewer shows it.
                msg.FromUserID = msg is NoGroupMessageBase ? Text(row, "ZCONTACTNAME") ?? Text(row, "ZMEMBERJID") : Text(row, "ZMEMBERJID") ?? Text(row, "ZFROMJID");
                msg.SecondDuration = Number(row, "ZMOVIEDURATION");
                // ZMEDIALOCALPATH is relative to Message/: /Media/a.jpg is sought as
                // Message/Media/a.jpg, and the shown name is ZTITLE, else the file name.
                string media = Text(row, "ZMEDIALOCALPATH");
                if (!string.IsNullOrEmpty(media))
                {
                    SetAttachment(msg, FindBackupFile(Domain, "Message/" + media.TrimStart('/')), Text(row, "ZTITLE") ?? System.IO.Path.GetFileName(media));
                }
                session.Messages.Add(msg);
            }
            // The account is kept so that address-book contacts can be added once the sessions are
            // in.
            ChatAccount account = AddAccount(sessions.Values);
            string contacts = FindBackupFile(Domain, "ContactsV2.sqlite");
            if (contacts != null)
            {
                foreach (DataRow row in Query(contacts, "SELECT ZFULLNAME, ZPHONENUMBER FROM ZWAADDRESSBOOKCONTACT").Rows)
                {
                    // Missing names and numbers become empty strings.
                    account.Users.Add(new ContactinfoData { name = Text(row, "ZFULLNAME") ?? string.Empty, phone_number = Text(row, "ZPHONENUMBER") ?? string.Empty });
                }
            }
            // True once ChatStorage.sqlite is found, even when it holds no chats.
            return true;
        }
    }
}
