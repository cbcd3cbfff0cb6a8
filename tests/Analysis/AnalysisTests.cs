/*
 * Builds small app backups in a temporary folder, runs each app's analysis view model over them,
 * and checks the accounts, sessions, messages and media files it reports. iPhone-style files go
 * through IOSFile, which hashes domain and path into the backup's folder layout and registers each
 * file in Manifest.db. Android-style files are written straight under the backup root. Every
 * database is created by Sql from one script of CREATE and INSERT statements. Analyse starts a run
 * and polls until it ends, and Dispose releases pooled SQLite connections before deleting the
 * folder.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using ICareFone.ViewModel;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.ViewDataItemModels;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels.Analysis;
using ICareFone.ViewModel.ViewModels.Apps;
using TS.Foundation.Apps.SocialApps.Local;
using Xunit;

namespace Tests.Analysis
{
    /// <summary>
    /// Each app's analyser on a small backup written here: two chats, a few messages, a photo.
    /// </summary>
    public class AnalysisTests : IDisposable
    {
        /// <summary>
        /// The domain is part of the hashed file id, so the analyser finds these files only if it
        /// looks them up under exactly this domain.
        /// </summary>
        private const string WhatsAppDomain = "AppDomainGroup-group.net.whatsapp.WhatsApp.shared";

        /// <summary>
        /// Schema shared by both iPhone WhatsApp tests; each test appends its own INSERTs and runs
        /// the whole script through Sql in one go.
        /// </summary>
        private const string ChatStorage =
            "CREATE TABLE ZWACHATSESSION (Z_PK INTEGER PRIMARY KEY, ZCONTACTJID TEXT, ZPARTNERNAME TEXT, ZSESSIONTYPE INTEGER);" +
            "CREATE TABLE ZWAGROUPMEMBER (Z_PK INTEGER PRIMARY KEY, ZCHATSESSION INTEGER, ZMEMBERJID TEXT, ZCONTACTNAME TEXT);" +
            "CREATE TABLE ZWAMEDIAITEM (Z_PK INTEGER PRIMARY KEY, ZMESSAGE INTEGER, ZMEDIALOCALPATH TEXT, ZTITLE TEXT, ZMOVIEDURATION INTEGER);" +
            "CREATE TABLE ZWAMESSAGE (Z_PK INTEGER PRIMARY KEY, ZCHATSESSION INTEGER, ZISFROMME INTEGER, ZMESSAGEDATE REAL, ZMESSAGETYPE INTEGER, ZTEXT TEXT, ZFROMJID TEXT, ZGROUPMEMBER INTEGER, ZMEDIAITEM INTEGER, ZGROUPEVENTTYPE INTEGER);";

        /// <summary>
        /// Each test runs on a new instance, so every test gets an empty backup folder of its own,
        /// removed again in Dispose.
        /// </summary>
        private readonly string _backup = Directory.CreateTempSubdirectory("backup-").FullName;

        public void Dispose()
        {
            // Pooled SQLite connections can keep the database files open, and Directory.Delete
            // fails on open files, so the pools are cleared first.
            SQLiteConnection.ClearAllPools();
            Directory.Delete(_backup, true);
        }

        private static void Sql(string database, string sql)
        {
            // SQLite creates the database file but not missing folders, so the parent folder is
            // made first.
            Directory.CreateDirectory(Path.GetDirectoryName(database));
            using (var connection = new SQLiteConnection("Data Source=" + database))
            {
                connection.Open();
                // One command runs the whole multi-statement script, so schema and rows arrive
                // together.
                new SQLiteCommand(sql, connection).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Where an iPhone backup stores a file of the domain: under its hashed id, listed in Manifest.db.
        /// </summary>
        private string IOSFile(string domain, string relativePath)
        {
            // The id is the lowercase hex SHA-1 of "domain-relativePath"; for example,
            // ChatStorage.sqlite is hashed as the WhatsApp domain, a dash, then
            // "ChatStorage.sqlite".
            string id = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(domain + "-" + relativePath))).ToLowerInvariant();
            // CREATE TABLE IF NOT EXISTS lets several files share one Manifest.db. Registering the
            // same domain and path twice would break the fileID primary key.
            Sql(Path.Combine(_backup, "Manifest.db"), "CREATE TABLE IF NOT EXISTS Files (fileID TEXT PRIMARY KEY, domain TEXT, relativePath TEXT, flags INTEGER, file BLOB);" +
                $"INSERT INTO Files VALUES ('{id}', '{domain}', '{relativePath}', 1, NULL);");
            // Files sit in a subfolder named by the id's first two hex characters, with the full
            // id as the file name.
            Directory.CreateDirectory(Path.Combine(_backup, id.Substring(0, 2)));
            return Path.Combine(_backup, id.Substring(0, 2), id);
        }

        private AnalysisViewData Analyse(AnalysisBackupViewModel<AnalysisViewData> viewModel)
        {
            // The view model is handed the backup root, not a single database.
            viewModel.StartAnalysis(_backup);
            // SpinUntil returns false after 10000 ms, so a run that never finishes fails the test
            // instead of hanging it.
            Assert.True(SpinWait.SpinUntil(() => !viewModel.ViewData.IsRunning, 10000));
            return viewModel.ViewData;
        }

        [Fact]
        public void WhatsAppIos_ReadsChatsMessagesPhotoLinkAndContacts_AndBusinessFindsNothingThere()
        {
            // Three chats: Anna is private (type 0), Family is a group (type 1), and Empty has no
            // messages. Family gets a photo message from member Ben and a type 6 event with group
            // event 1. The event is dated 699999000, earlier than the photo.
            Sql(IOSFile(WhatsAppDomain, "ChatStorage.sqlite"), ChatStorage +
                "INSERT INTO ZWACHATSESSION VALUES (1, '111@s.whatsapp.net', 'Anna', 0), (2, '222@g.us', 'Family', 1), (3, '333@s.whatsapp.net', 'Empty', 0);" +
                "INSERT INTO ZWAGROUPMEMBER VALUES (1, 2, '444@s.whatsapp.net', 'Ben');" +
                "INSERT INTO ZWAMEDIAITEM VALUES (1, 3, 'Media/222@g.us/a/b/photo.jpg', NULL, 0);" +
                "INSERT INTO ZWAMESSAGE VALUES (1, 1, 0, 700000000, 0, 'Hi, see https://example.org/x', '111@s.whatsapp.net', NULL, NULL, NULL)," +
                " (2, 1, 1, 700000100, 0, 'Hello Anna', NULL, NULL, NULL, NULL), (3, 2, 0, 700000200, 1, NULL, '222@g.us', 1, 1, NULL)," +
                " (4, 2, 0, 699999000, 6, 'Cousins', '222@g.us', 1, NULL, 1);");
            // The file lies at "Message/" plus ZMEDIALOCALPATH. The test later reads it back
            // through photo.FilePath, so the analyser must resolve it there.
            File.WriteAllBytes(IOSFile(WhatsAppDomain, "Message/Media/222@g.us/a/b/photo.jpg"), new byte[] { 0xFF, 0xD8, 0xFF });
            // Address-book contacts come from a separate database in the same domain and end up in
            // account.Users.
            Sql(IOSFile(WhatsAppDomain, "ContactsV2.sqlite"), "CREATE TABLE ZWAADDRESSBOOKCONTACT (Z_PK INTEGER PRIMARY KEY, ZFULLNAME TEXT, ZPHONENUMBER TEXT);" +
                "INSERT INTO ZWAADDRESSBOOKCONTACT VALUES (1, 'Anna Smith', '+111');");

            AnalysisViewData data = Analyse(new AnalysisWhatsAppViewModel<AnalysisViewData>());

            Assert.Equal(0, data.ResultValue);
            var account = Assert.Single(data.Accounts);
            // Family, whose last message is at 700000200, comes before Anna at 700000100, which is
            // not Z_PK order. Empty, with no messages, is left out.
            Assert.Equal(new[] { "Family", "Anna" }, account.Sessions.Select(s => s.DisplayName));
            var anna = account.Sessions[1];
            Assert.Equal(new[] { "Hi, see https://example.org/x", "Hello Anna" }, anna.Messages.Select(m => m.MessageText));
            Assert.Equal(new[] { false, true }, anna.Messages.Select(m => m.IsFromMe));
            // 700000000 seconds after 2001-01-01 UTC is 2023-03-08 20:26:40 UTC.
            Assert.Equal(new DateTime(2023, 3, 8, 20, 26, 40, DateTimeKind.Utc), anna.Messages[0].SendTime.ToUniversalTime());
            var family = account.Sessions[0];
            Assert.True(family.IsGroup);
            Assert.Equal(new[] { "Ben" }, family.MemberInfos);
            // The rename event comes first even though its Z_PK is higher, because its date is
            // earlier. Its sender is the member's name, Ben, and its text is the new group name.
            var renamed = Assert.IsType<NoGroupMessageBase>(family.Messages[0]);
            Assert.Equal((EnumMsgContentType.RenameGroup, "Ben", "Cousins", true), (renamed.MessageType, renamed.FromUserID, renamed.text, renamed.IsGroupMessage));
            var photo = Assert.Single(data.MediaFiles[BackupAnalysisType.Photo]);
            // Assert.Same shows that MediaFiles holds the same message object as the session, not
            // a copy.
            Assert.Same(family.Messages[1], photo);
            // For the photo, MessageText is the file name, FileSize is the 3 bytes written, and
            // FromUserID is the member's JID rather than the name used for the rename event.
            Assert.Equal(("photo.jpg", "jpg", 3L, "444@s.whatsapp.net"), (photo.MessageText, photo.FileExtention, photo.FileSize, photo.FromUserID));
            Assert.Equal(new byte[] { 0xFF, 0xD8, 0xFF }, File.ReadAllBytes(photo.FilePath));
            var link = Assert.Single(data.MediaFiles[BackupAnalysisType.LinksType]);
            // The link is cut out of message 1's text, and Description keeps the whole message.
            Assert.Equal(("https://example.org/x", "Hi, see https://example.org/x"), (link.MessageText, link.Description));
            Assert.Empty(data.MediaFiles[BackupAnalysisType.Document]);
            var contact = Assert.Single(account.Users);
            Assert.Equal(("Anna Smith", "+111"), (contact.name, contact.phone_number));

            // The Business analyser reads the same backup, which holds no files of its domain, so
            // it reports NoDataCode and no accounts.
            AnalysisViewData business = Analyse(new AnalysisWhatsAppBusinessViewModel<AnalysisViewData>());
            Assert.Equal(AnalysisBackupViewModel<AnalysisViewData>.NoDataCode, business.ResultValue);
            Assert.Empty(business.Accounts);
        }

        [Fact]
        public void EncryptedIosBackup_IsAnalysedFromItsDecryptedCopy()
        {
            Sql(IOSFile(WhatsAppDomain, "ChatStorage.sqlite"), ChatStorage +
                "INSERT INTO ZWACHATSESSION VALUES (1, '111@s.whatsapp.net', 'Anna', 0); INSERT INTO ZWAMESSAGE VALUES (1, 1, 1, 700000000, 0, 'secret hi', NULL, NULL, NULL, NULL);");
            // The decrypt step below must use this same password.
            new ITunesBackupDecryptor().Encrypt(_backup, "pass1234");
            // The output lies beside _backup, not inside it, so Dispose would not remove it; the
            // finally block deletes it.
            string output = _backup + "-decrypted";
            var decrypt = new iTunesBackupViewModel<ViewDataBase>();
            decrypt.DecryptiTunesBackup(_backup, output, "pass1234");
            Assert.True(SpinWait.SpinUntil(() => !decrypt.ViewData.IsRunning, 10000));
            try
            {
                // 0 is the success code here, as in the other tests.
                Assert.Equal(0, decrypt.ViewData.ResultValue);
                var viewModel = new AnalysisWhatsAppViewModel<AnalysisViewData>();
                // Analysing the decrypted copy shows that its files are readable in the same
                // layout as a plain backup.
                viewModel.StartAnalysis(output);
                Assert.True(SpinWait.SpinUntil(() => !viewModel.ViewData.IsRunning, 10000));
                Assert.Equal("secret hi", viewModel.ViewData.Accounts.Single().Sessions.Single().Messages.Single().MessageText);
            }
            finally
            {
                // The decrypted databases were opened by the analysis, so the pools are cleared
                // before deleting them.
                SQLiteConnection.ClearAllPools();
                Directory.Delete(output, true);
            }
        }

        /// <summary>
        /// A parser that waits until the test lets it go on, then checks for a stop as the analysers do per message.
        /// </summary>
        private class WaitingAnalyser : AnalysisBackupViewModel<AnalysisViewData>
        {
            /// <summary>
            /// A ManualResetEventSlim stays set after Set, so on the second run Wait returns at
            /// once.
            /// </summary>
            public readonly ManualResetEventSlim Go = new ManualResetEventSlim();

            protected override bool ParseBackup(string path)
            {
                // The wait gives up after 10000 ms even if Go is never set, so a broken test
                // cannot block forever.
                Go.Wait(10000);
                // The stop the test asked for takes effect here. The stopped run ends with no
                // account, so AddAccount is not reached on that run.
                CheckStopped();
                AddAccount(new[] { new ChatSessionBase { Messages = { new ChatMessageBase { MessageText = "hi" } } } });
                return true;
            }
        }

        [Fact]
        public void StoppedAnalysis_EndsWithTheStopCodeAndNoSuccess_ARunAfterwardsReadsAgain()
        {
            var viewModel = new WaitingAnalyser();
            bool succeeded = false;
            // The flag records whether the success event fired at all.
            viewModel.ParseDataSuccessUpdateAction += () => succeeded = true;

            viewModel.StartAnalysis(_backup);
            // The stop is requested before Go is set, so the parser is still waiting when it
            // arrives. Setting Go afterwards lets it reach CheckStopped.
            viewModel.StopAnalysis();
            viewModel.Go.Set();
            Assert.True(SpinWait.SpinUntil(() => !viewModel.ViewData.IsRunning, 10000));
            // A stopped run reports CoreTransfer_OperationStop, and the success event does not
            // fire.
            Assert.Equal((ConstMsgCode.CoreTransfer_OperationStop, false), (viewModel.ViewData.ResultValue, succeeded));
            Assert.Empty(viewModel.ViewData.Accounts);

            // The same view model runs again. It ends with 0 and "hi", so starting a run clears
            // the earlier stop, and Assert.Single below shows nothing was left from the first run.
            viewModel.StartAnalysis(_backup);
            Assert.True(SpinWait.SpinUntil(() => !viewModel.ViewData.IsRunning, 10000));
            Assert.Equal((0, true), (viewModel.ViewData.ResultValue, succeeded));
            Assert.Equal("hi", viewModel.ViewData.Accounts.Single().Sessions.Single().Messages.Single().MessageText);
        }

        [Fact]
        public void WhatsAppAndroid_ReadsMsgstoreWithNamesFromWaDbAndMediaFromTheFolder()
        {
            // Chat 1 is private with no subject, so its name must come from wa.db; chat 2 is the
            // group "Team". Message 2 (type 9) carries plan.pdf and is sent by jid 3. Timestamps
            // are milliseconds.
            Sql(Path.Combine(_backup, "databases", "msgstore.db"),
                "CREATE TABLE jid (_id INTEGER PRIMARY KEY, raw_string TEXT);" +
                "CREATE TABLE chat (_id INTEGER PRIMARY KEY, jid_row_id INTEGER, subject TEXT);" +
                "CREATE TABLE message (_id INTEGER PRIMARY KEY, chat_row_id INTEGER, from_me INTEGER, timestamp INTEGER, message_type INTEGER, text_data TEXT, sender_jid_row_id INTEGER);" +
                "CREATE TABLE message_media (message_row_id INTEGER, file_path TEXT, media_name TEXT, media_duration INTEGER);" +
                "INSERT INTO jid VALUES (1, '111@s.whatsapp.net'), (2, '222@g.us'), (3, '444@s.whatsapp.net');" +
                "INSERT INTO chat VALUES (1, 1, NULL), (2, 2, 'Team');" +
                "INSERT INTO message VALUES (1, 1, 1, 1700000000000, 0, 'Hi', NULL), (2, 2, 0, 1700000001000, 9, NULL, 3), (3, 2, 0, 1700000002000, 0, 'ok', 3);" +
                "INSERT INTO message_media VALUES (2, 'Media/WhatsApp Documents/plan.pdf', 'plan.pdf', 0);");
            // wa.db maps JIDs to display names: 111 becomes Anna and 444 becomes Ben.
            Sql(Path.Combine(_backup, "databases", "wa.db"), "CREATE TABLE wa_contacts (jid TEXT, display_name TEXT);" +
                "INSERT INTO wa_contacts VALUES ('111@s.whatsapp.net', 'Anna'), ('444@s.whatsapp.net', 'Ben');");
            // file_path is read relative to the backup root, so the file goes under Media/WhatsApp
            // Documents there.
            Directory.CreateDirectory(Path.Combine(_backup, "Media", "WhatsApp Documents"));
            File.WriteAllText(Path.Combine(_backup, "Media", "WhatsApp Documents", "plan.pdf"), "%PDF");

            AnalysisViewData data = Analyse(new AnalysisWA_AndroidViewModel<AnalysisViewData>());

            var sessions = Assert.Single(data.Accounts).Sessions;
            // Team, with its last message at 1700000002000, comes before Anna at 1700000000000.
            Assert.Equal(new[] { "Team", "Anna" }, sessions.Select(s => s.DisplayName));
            // Ben counts as a member because he sent messages in the group, via sender_jid_row_id
            // 3.
            Assert.Equal(new[] { "Ben" }, sessions[0].MemberInfos);
            // 1700000000000 ms after the Unix epoch is 2023-11-14 22:13:20 UTC.
            Assert.Equal(new DateTimeOffset(2023, 11, 14, 22, 13, 20, TimeSpan.Zero), new DateTimeOffset(sessions[1].Messages[0].SendTime));
            var document = Assert.Single(data.MediaFiles[BackupAnalysisType.Document]);
            // File.WriteAllText writes "%PDF" as UTF-8 without a BOM, which is 4 bytes.
            Assert.Equal(("plan.pdf", "pdf", 4L), (document.MessageText, document.FileExtention, document.FileSize));
        }
            [Fact]
        public void LineIos_ReadsOneAccountPerPrivateStoreWithSendersAndAttachments()
        {
            const string domain = "AppDomainGroup-group.com.linecorp.line";
            string schema = "CREATE TABLE ZUSER (Z_PK INTEGER PRIMARY KEY, ZMID TEXT, ZNAME TEXT); CREATE TABLE ZGROUP (Z_PK INTEGER PRIMARY KEY, ZID TEXT, ZNAME TEXT);" +
                "CREATE TABLE ZCHAT (Z_PK INTEGER PRIMARY KEY, ZMID TEXT, ZTYPE INTEGER);" +
                "CREATE TABLE ZMESSAGE (Z_PK INTEGER PRIMARY KEY, ZCHAT INTEGER, ZID TEXT, ZSENDER INTEGER, ZTEXT TEXT, ZTIMESTAMP INTEGER, ZCONTENTTYPE INTEGER);";
            // The store folder P_u1 yields the account name u1. ZCHAT 1 is the private chat with
            // u9 (Cleo) and ZCHAT 2 is the group g1 (Club). m2 has no ZSENDER, and m3 (content
            // type 1) has an attachment.
            Sql(IOSFile(domain, "Library/Application Support/PrivateStore/P_u1/Messages/Line.sqlite"), schema +
                "INSERT INTO ZUSER VALUES (1, 'u9', 'Cleo'); INSERT INTO ZGROUP VALUES (1, 'g1', 'Club');" +
                "INSERT INTO ZCHAT VALUES (1, 'u9', 0), (2, 'g1', 2);" +
                "INSERT INTO ZMESSAGE VALUES (1, 1, 'm1', 1, 'hey', 1700000000000, 0), (2, 1, 'm2', NULL, 'yo', 1700000001000, 0), (3, 2, 'm3', 1, NULL, 1700000002000, 1);");
            // Attachments lie at "Message Attachments/<chat ZMID>/<message ZID>"; the 5 bytes here
            // come back as FileSize 5.
            File.WriteAllBytes(IOSFile(domain, "Library/Application Support/PrivateStore/P_u1/Message Attachments/g1/m3"), new byte[5]);
            // A second private store makes a second account. It has no ZUSER rows, so its chat has
            // no name to look up.
            Sql(IOSFile(domain, "Library/Application Support/PrivateStore/P_u2/Messages/Line.sqlite"), schema +
                "INSERT INTO ZCHAT VALUES (1, 'u7', 0); INSERT INTO ZMESSAGE VALUES (1, 1, 'm1', NULL, 'solo', 1700000000000, 0);");

            AnalysisViewData data = Analyse(new AnalysisLineViewModel<AnalysisViewData>());

            // Accounts are numbered from 1 in store order: u1 is 1 and u2 is 2.
            Assert.Equal(new[] { ("u1", 1), ("u2", 2) }, data.Accounts.Select(a => ((string)a.Account_name, a.Account_Index)));
            var first = data.Accounts[0].Sessions;
            Assert.Equal(new[] { "Club", "Cleo" }, first.Select(s => s.DisplayName));
            // A NULL ZSENDER is read as sent by the owner, with no FromUserID.
            Assert.Equal(new[] { (false, "u9"), (true, (string)null) }, first[1].Messages.Select(m => (m.IsFromMe, m.FromUserID)));
            // Cleo is a member of Club because she sent m3 there.
            Assert.Equal(new[] { "Cleo" }, first[0].MemberInfos);
            Assert.Equal(5, Assert.Single(data.MediaFiles[BackupAnalysisType.Photo]).FileSize);
            Assert.Equal("solo", data.Accounts[1].Sessions.Single().Messages.Single().MessageText);
        }

        [Fact]
        public void LineAndroid_ReadsNaverLineWithAFileAttachment()
        {
            // Chat u9 is private (type 1) with no chat_name, so its name comes from contacts. s2
            // has no from_mid, carries attachement_type 14, and its content is the file name.
            // created_time is text in milliseconds.
            Sql(Path.Combine(_backup, "databases", "naver_line"),
                "CREATE TABLE contacts (m_id TEXT, name TEXT); CREATE TABLE groups (id TEXT, name TEXT); CREATE TABLE chat (chat_id TEXT, chat_name TEXT, type INTEGER);" +
                "CREATE TABLE chat_history (chat_id TEXT, server_id TEXT, from_mid TEXT, content TEXT, created_time TEXT, attachement_type INTEGER);" +
                "INSERT INTO contacts VALUES ('u9', 'Cleo'); INSERT INTO chat VALUES ('u9', NULL, 1);" +
                "INSERT INTO chat_history VALUES ('u9', 's1', 'u9', 'hi', '1700000000000', 0), ('u9', 's2', NULL, 'notes.txt', '1700000001000', 14);");
            // The attachment file lies at chats/<chat_id>/messages/<server_id>.
            Directory.CreateDirectory(Path.Combine(_backup, "chats", "u9", "messages"));
            File.WriteAllText(Path.Combine(_backup, "chats", "u9", "messages", "s2"), "abc");

            AnalysisViewData data = Analyse(new AnalysisLine_AndroidViewModel<AnalysisViewData>());

            var chat = Assert.Single(Assert.Single(data.Accounts).Sessions);
            Assert.Equal(("Cleo", false), (chat.DisplayName, chat.IsGroup));
            Assert.Equal(new[] { "hi", "notes.txt" }, chat.Messages.Select(m => m.MessageText));
            var file = Assert.Single(data.MediaFiles[BackupAnalysisType.File]);
            // The extension is taken from the content "notes.txt". IsFromMe is true because
            // from_mid is NULL.
            Assert.Equal(("txt", true), (file.FileExtention, file.IsFromMe));
        }

        [Fact]
        public void KikAndViber_ReadTheirChatDatabasesWithAttachments()
        {
            // User dan has no display name, so the expected chat name is his user name. Message
            // ZTYPE 1 is received and 2 is sent. Message 2 carries the attachment whose ZCONTENT
            // names the file.
            Sql(IOSFile("AppDomain-com.kik.chat", "kik.sqlite"),
                "CREATE TABLE ZKIKUSER (Z_PK INTEGER PRIMARY KEY, ZDISPLAYNAME TEXT, ZUSERNAME TEXT, ZJID TEXT);" +
                "CREATE TABLE ZKIKMESSAGE (Z_PK INTEGER PRIMARY KEY, ZUSER INTEGER, ZBODY TEXT, ZTIMESTAMP REAL, ZTYPE INTEGER);" +
                "CREATE TABLE ZKIKATTACHMENT (Z_PK INTEGER PRIMARY KEY, ZMESSAGE INTEGER, ZCONTENT TEXT);" +
                "INSERT INTO ZKIKUSER VALUES (1, NULL, 'dan', 'dan@talk.kik.com'), (2, 'Eve', 'eve', 'eve@talk.kik.com');" +
                "INSERT INTO ZKIKMESSAGE VALUES (1, 1, 'sup', 700000000, 1), (2, 1, NULL, 700000001, 2), (3, 2, 'hey eve', 700000002, 2);" +
                "INSERT INTO ZKIKATTACHMENT VALUES (1, 2, 'c0ffee');");
            // Kik attachments lie at Documents/attachments/<ZCONTENT>.
            File.WriteAllBytes(IOSFile("AppDomain-com.kik.chat", "Documents/attachments/c0ffee"), new byte[2]);

            AnalysisViewData kik = Analyse(new AnalysisKikViewModel<AnalysisViewData>());

            var chats = Assert.Single(kik.Accounts).Sessions;
            // Eve, last at 700000002, comes before dan, last at 700000001.
            Assert.Equal(new[] { "Eve", "dan" }, chats.Select(s => s.DisplayName));
            Assert.Equal(new[] { (false, "dan@talk.kik.com"), (true, (string)null) }, chats[1].Messages.Select(m => (m.IsFromMe, m.FromUserID)));
            // The attachment's MessageText is its ZCONTENT value, not a file name with an
            // extension.
            Assert.Equal("c0ffee", Assert.Single(kik.MediaFiles[BackupAnalysisType.Photo]).MessageText);

            // Conversation 1 has no name and ZGROUPID 0, so it is private and takes the name Finn
            // from the phone-number row of its received message. Crew, with ZGROUPID 9, is a
            // group. ZSTATE 'received' is incoming and 'delivered' is sent.
            Sql(IOSFile("AppDomain-com.viber", "Documents/Contacts.data"),
                "CREATE TABLE ZCONVERSATION (Z_PK INTEGER PRIMARY KEY, ZNAME TEXT, ZGROUPID INTEGER);" +
                "CREATE TABLE ZPHONENUMBER (Z_PK INTEGER PRIMARY KEY, ZNAME TEXT, ZPHONE TEXT);" +
                "CREATE TABLE ZATTACHMENT (Z_PK INTEGER PRIMARY KEY, ZNAME TEXT, ZTYPE TEXT);" +
                "CREATE TABLE ZVIBERMESSAGE (Z_PK INTEGER PRIMARY KEY, ZCONVERSATION INTEGER, ZDATE REAL, ZSTATE TEXT, ZTEXT TEXT, ZPHONENUMINDEX INTEGER, ZATTACHMENT INTEGER);" +
                "INSERT INTO ZCONVERSATION VALUES (1, NULL, 0), (2, 'Crew', 9); INSERT INTO ZPHONENUMBER VALUES (1, 'Finn', '+5'); INSERT INTO ZATTACHMENT VALUES (1, 'clip.mp4', 'video');" +
                "INSERT INTO ZVIBERMESSAGE VALUES (1, 1, 700000000, 'received', 'hello', 1, NULL), (2, 1, 700000001, 'delivered', 'hi Finn', NULL, NULL), (3, 2, 700000002, 'received', NULL, 1, 1);");
            // Viber attachments lie at Documents/Attachments/<attachment ZNAME>.
            File.WriteAllBytes(IOSFile("AppDomain-com.viber", "Documents/Attachments/clip.mp4"), new byte[4]);

            AnalysisViewData viber = Analyse(new AnalysisViberViewModel<AnalysisViewData>());

            var sessions = Assert.Single(viber.Accounts).Sessions;
            Assert.Equal(new[] { "Crew", "Finn" }, sessions.Select(s => s.DisplayName));
            // Finn is a member of Crew because message 3 there points to his phone-number row.
            Assert.Equal(new[] { "Finn" }, sessions[0].MemberInfos);
            Assert.Equal(new[] { false, true }, sessions[1].Messages.Select(m => m.IsFromMe));
            // ZTYPE 'video' puts clip.mp4 under Video, with its 4 bytes as FileSize.
            Assert.Equal(("clip.mp4", 4L), (Assert.Single(viber.MediaFiles[BackupAnalysisType.Video]).MessageText, viber.MediaFiles[BackupAnalysisType.Video][0].FileSize));
        }

        [Fact]
        public void Wechat_ReadsChatTablesByTheMd5OfTheUserNameAndGroupSenders()
        {
            const string domain = "AppDomain-com.tencent.xin";
            // Table and image folder names use the lowercase hex MD5 of the user name, as produced
            // here.
            string Md5(string s) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();
            // Friend maps user names to nicknames. Only wxid_a and room@chatroom get Chat_ tables,
            // so Ivy appears only as a member. Des 1 is received and 0 is sent. The group row is
            // "wxid_b:\nmorning", which holds sender and text.
            Sql(IOSFile(domain, "Documents/acc1/DB/MM.sqlite"),
                "CREATE TABLE Friend (UsrName TEXT, NickName TEXT); INSERT INTO Friend VALUES ('wxid_a', 'Gil'), ('room@chatroom', 'Hikers'), ('wxid_b', 'Ivy');" +
                $"CREATE TABLE Chat_{Md5("wxid_a")} (MesLocalID INTEGER, CreateTime INTEGER, Message TEXT, Des INTEGER, Type INTEGER);" +
                $"INSERT INTO Chat_{Md5("wxid_a")} VALUES (1, 1700000000, 'hello', 1, 1), (2, 1700000001, 'hi', 0, 1), (3, 1700000002, '<msg/>', 1, 3);" +
                $"CREATE TABLE Chat_{Md5("room@chatroom")} (MesLocalID INTEGER, CreateTime INTEGER, Message TEXT, Des INTEGER, Type INTEGER);" +
                $"INSERT INTO Chat_{Md5("room@chatroom")} VALUES (1, 1700000003, 'wxid_b:\nmorning', 1, 1);");
            // The image for Type 3 message 3 lies at Img/<md5>/<MesLocalID>.pic; its 6 bytes come
            // back as FileSize.
            File.WriteAllBytes(IOSFile(domain, $"Documents/acc1/Img/{Md5("wxid_a")}/3.pic"), new byte[6]);

            AnalysisViewData data = Analyse(new AnalysisWechatViewModel<AnalysisViewData>());

            var account = Assert.Single(data.Accounts);
            // The account is named after the folder under Documents that holds DB/MM.sqlite.
            Assert.Equal("acc1", account.Account_name);
            // Hikers, with its message at 1700000003, comes before Gil at 1700000002.
            Assert.Equal(new[] { "Hikers", "Gil" }, account.Sessions.Select(s => s.DisplayName));
            var group = account.Sessions[0].Messages.Single();
            // The group text is split at the first line break into the sender wxid_b and the text
            // "morning".
            Assert.Equal(("morning", "wxid_b"), (group.MessageText, group.FromUserID));
            Assert.Equal(new[] { "Ivy" }, account.Sessions[0].MemberInfos);
            // The negation maps Des 1, 0, 1 to true, false, true, so Des 0 marks the owner's own
            // message.
            Assert.Equal(new[] { true, false, true }, account.Sessions[1].Messages.Select(m => !m.IsFromMe));
            Assert.Equal(6, Assert.Single(data.MediaFiles[BackupAnalysisType.Photo]).FileSize);
        }
    }
}
