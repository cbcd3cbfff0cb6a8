/*
 * Feeds each backup parser hand-written JSON and checks the ISelectableItem entries it adds to the
 * list passed in. The top-level JSON refers to further JSON files and media by absolute path, so
 * each test first writes those files into a per-instance temporary folder. The assertions cover
 * which records are kept or dropped, the enum values chosen from status fields, and how dates,
 * sizes and durations are converted. xUnit builds a new instance of the class for each test, so
 * each test gets its own folder, and Dispose deletes it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.VMDataModels.BackupDataModels;
using ICareFone.ViewModel.VMJsonData;
using TS.Foundation.Data;
using TS.Foundation.Data.Book;
using TS.Foundation.Data.Message;
using Xunit;

namespace Tests.ViewModel
{
    /// <summary>
    /// xUnit calls Dispose after each test, which removes the folder the constructor created.
    /// </summary>
    public class ParserTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "parse-" + Guid.NewGuid().ToString("N"));

        public ParserTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Returns the full path so the caller can embed it in the JSON that refers to the file.
        /// </summary>
        private string Write(string name, string text)
        {
            string path = Path.Combine(_folder, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// Lets the JSON be written with single quotes inside C# strings, so an apostrophe inside a
        /// data value would also become a double quote and must not be used.
        /// </summary>
        private static string Json(string text)
        {
            return text.Replace('\'', '"');
        }

        [Fact]
        public void WhatsAppParse_ReadsEachChatWithItsKeptMessages()
        {
            string media = Write("photo.jpg", "x");
            // Each backslash in the path is doubled so that the JSON reader gives back the
            // original path; the same is done wherever a path is embedded below.
            string messages = Write("msgs.json", Json("{'messages':[" +
                "{'type':'0','text':'hello','ZISFROMME':1,'ZMESSAGESTATUS':2,'send_date':1700000000}," +
                "{'type':'1','media_backup':'" + media.Replace("\\", "\\\\") + "','media_path':'Media/photo.jpg','ZISFROMME':0,'ZMESSAGESTATUS':1,'send_date':1700000100}," +
                "{'type':'4','text':'card','ZISFROMME':1,'ZMESSAGESTATUS':1}," +
                "{'type':'7','text':'system notice'}]}"));
            // The session list ends with a null entry, which the test expects to be skipped, since
            // only one chat comes back.
            string info = Json("{'is_exist':true,'size':1,'whatsapp_chatsessions':[{'jid':'491701234@s.whatsapp.net','name':'Anna','ZLASTMESSAGEDATE':1700000100,'msg_file_list':['" + messages.Replace("\\", "\\\\") + "']},null]}");
            var items = new List<ISelectableItem>();

            new WhatsAppParse().ParseJsonInfo(info, items);

            var chat = Assert.IsType<BackupMessageInfo>(Assert.Single(items));
            Assert.Equal("Anna", chat.Title);
            Assert.Equal("491701234@s.whatsapp.net", chat.Info.Phone);
            var contents = chat.Info.Contents;
            // Three of the four messages are kept; the test expects the one of type '7' to be
            // dropped.
            Assert.Equal(3, contents.Count);
            // ZISFROMME 1 with ZMESSAGESTATUS 2 is expected to give Sent, while the third message,
            // also from the user but with status 1, gives SendFail.
            Assert.Equal(("hello", MessageContentType.Text, MessageType.Sent), (contents[0].Content, contents[0].ContentTypeFlag, contents[0].Type));
            // For a media message, the test expects Content to be the media_backup path and Title
            // to be the file name taken from media_path.
            Assert.Equal((media, MessageContentType.Image, "photo.jpg", MessageType.Received), (contents[1].Content, contents[1].ContentTypeFlag, contents[1].Title, contents[1].Type));
            Assert.Equal((MessageContentType.ContactCardMessageType, MessageType.SendFail), (contents[2].ContentTypeFlag, contents[2].Type));
            // The chat takes the content type of its last kept message, here the contact card.
            Assert.Equal(MessageContentType.ContactCardMessageType, chat.ContentType);
            // ZLASTMESSAGEDATE and the second message's send_date carry the same number, so one
            // conversion is the expected value for both the chat's LastDate and that message's
            // Date.
            Assert.Equal((TimeHelper.DoubleTimeStampToDateTime(1700000100), TimeHelper.DoubleTimeStampToDateTime(1700000100)), (chat.Info.LastDate, contents[1].Date));
        }

        [Fact]
        public void LineAndBooks_BindTheJsonNamesOfTheirDataMembers()
        {
            // The second message's backup_media names a file that does not exist, so only the text
            // message is expected to remain.
            string messages = Write("line.json", Json("{'messages':[{'type':0,'text':'hi','is_from_me':1,'send_date':'0'},{'type':1,'backup_media':'missing.jpg'}]}"));
            string line = Json("{'is_exist':true,'size':1,'line_accounts':[{'account_id':'a1','line_chat_sessions':[{'session_name':'Ken','chat_id':'c1','msg_file_list':['" + messages.Replace("\\", "\\\\") + "']}]}]}");
            // The four characters "%PDF" make a 4-byte file, which is the Size expected, and the
            // upper-case extension is still expected to give BookType.PDF.
            string book = Write("novel.PDF", "%PDF");
            string books = Json("{'size':1,'book_items':[{'book_name':'Novel','book_file_path':'" + book.Replace("\\", "\\\\") + "'}]}");
            var items = new List<ISelectableItem>();
            var bookItems = new List<ISelectableItem>();

            new LineParse().ParseJsonInfo(line, items);
            new BooksParser().ParseJsonInfo(books, bookItems);

            var chat = Assert.IsType<BackupMessageInfo>(Assert.Single(items));
            // The chat name is expected from session_name and LocalAccount from chat_id.
            Assert.Equal(("Ken", "c1"), (chat.Info.Name, chat.Info.LocalAccount));
            var message = Assert.Single(chat.Info.Contents);
            Assert.Equal(("hi", MessageType.Sent), (message.Content, message.Type));
            var novel = Assert.IsType<BackupBooksInfo>(Assert.Single(bookItems)).Info;
            Assert.Equal(("Novel", BookType.PDF, 4L), (novel.Name, novel.Type, novel.Size));
        }

        [Fact]
        public void LineParse_TakesStatusFromSendStatusAndDateFromTheTimestamp()
        {
            // is_from_me 0 with send_status 0 is expected to give Inbox, and is_from_me 1 with
            // send_status 1 to give Draft; send_date is given as a string and is still converted
            // to the timestamp's date.
            string messages = Write("line.json", Json("{'messages':[{'type':0,'text':'in','is_from_me':0,'send_status':0,'send_date':'1700000000'}," +
                "{'type':0,'text':'draft','is_from_me':1,'send_status':1,'send_date':'1700000100'}]}"));
            // Has no is_exist or size keys, and the session is still expected to be parsed.
            string line = Json("{'line_accounts':[{'line_chat_sessions':[{'session_name':'Ken','msg_file_list':['" + messages.Replace("\\", "\\\\") + "']}]}]}");
            var items = new List<ISelectableItem>();

            new LineParse().ParseJsonInfo(line, items);

            var contents = Assert.IsType<BackupMessageInfo>(Assert.Single(items)).Info.Contents;
            Assert.Equal((MessageType.Inbox, TimeHelper.DoubleTimeStampToDateTime(1700000000)), (contents[0].Type, contents[0].Date));
            Assert.Equal(MessageType.Draft, contents[1].Type);
        }

        [Fact]
        public void ViberParse_KeepsAnAudioFoundOnlyAsItsOtherFileAndSkipsAMessageWithoutMedia()
        {
            string other = Write("voice.m4a", "x");
            // The first message's origin_file_path is missing, so it is expected to be kept with
            // other_file_path as its content; the type 4 message has no media and is expected to
            // be dropped.
            string messages = Write("viber.json", Json("{'messages':[{'type':3,'origin_file_path':'missing.m4a','other_file_path':'" + other.Replace("\\", "\\\\") + "','send_state':'0'}," +
                "{'type':4,'send_state':'0'},{'type':0,'text':'hi','send_state':'0'}]}"));
            string viber = Json("{'viber_chat_session':[{'member_name':'Bob','msg_file_list':['" + messages.Replace("\\", "\\\\") + "']}]}");
            var items = new List<ISelectableItem>();

            new ViberParse().ParseJsonInfo(viber, items);
            // A JSON with size 0 and no sessions is expected to add nothing, so the list still
            // holds the single chat from the first call.
            new ViberParse().ParseJsonInfo(Json("{'is_exist':true,'size':0}"), items);

            var contents = Assert.IsType<BackupMessageInfo>(Assert.Single(items)).Info.Contents;
            Assert.Equal(new[] { other, "hi" }, contents.Select(c => c.Content));
        }

        [Fact]
        public void PhotoParse_ListsAPhotoWithOnlyAThumbnailAndNoAlbumList()
        {
            string thumb = Write("thumb.jpg", "x");
            string photos = Write("photos.json", Json("{'photo_data':[{'name':'IMG_1.JPG','thumb_file_path':'" + thumb.Replace("\\", "\\\\") + "'}]}"));
            string info = Json("{'photo_file_path':['" + photos.Replace("\\", "\\\\") + "']}");
            var items = new List<ISelectableItem>();

            // The JSON has no album list, and the photo has only a thumbnail path, which the test
            // expects to become its LocalPath.
            new PhotoParse(_folder).ParseJsonInfo(info, items, new List<ISelectableItem>());

            Assert.Equal(thumb, Assert.IsType<BackupPhotoInfo>(Assert.Single(items)).Photo.LocalPath);
        }

        [Fact]
        public void TSPhotoParse_KeepsAnAlbumWhosePhotosAreListedOnlyInAlbumAsset()
        {
            string photo = Write("IMG_2.JPG", "x");
            string photos = Write("photos2.json", Json("[{'id':7,'title':'IMG_2.JPG','file_name':'" + photo.Replace("\\", "\\\\") + "'}]"));
            // The numeric id 7 in the photo file is expected to match the string PhotoID '7', and
            // the album with no assets is expected to be dropped.
            string info = Json("{'AlbumInfo':[{'UUID':'trip','Title':'Trip'},{'UUID':'empty','Title':'Empty'}],'AlbumAsset':[{'AlbumUUID':'trip','PhotoID':'7'}],'photo_file_path':['" + photos.Replace("\\", "\\\\") + "']}");
            var albums = new List<ISelectableItem>();

            new TSPhotoParse().ParseJsonInfo(info, new List<ISelectableItem>(), albums);

            var album = Assert.IsType<BackupAlbumInfo>(Assert.Single(albums));
            Assert.Equal(("Trip", 1, 1), (album.Album.AlbumName, album.Count, album.Album.PhotosCount));
        }

        [Fact]
        public void ContactParse_ShowsABirthdayWithoutYearAsMonthAndDay()
        {
            // The test expects '1604-05-12' to be shown as month and day only, while an ordinary
            // date such as '1990-03-04' is kept whole.
            string file = Write("contacts.json", Json("{'contacts_info':[{'First':'Anna','Birthday':'1604-05-12'},{'First':'Ben','Birthday':'1990-03-04'}]}"));
            var items = new List<ISelectableItem>();

            new ContactParse().ParseJsonInfo(Json("{'contact_file_path':['" + file.Replace("\\", "\\\\") + "']}"), items);

            Assert.Equal(new[] { "05-12", "1990-03-04" }, items.Select(i => ((BackupContactInfo)i).Info.Birthday));
        }

        [Fact]
        public void MediaParsers_ReadDurationsInAnyCultureAndMemoDatesToTheSecond()
        {
            string song = Write("song.mp3", "x");
            string clip = Write("clip.mp4", "x");
            string memo = Write("memo.m4a", "x");
            string songs = Write("songs.json", Json("[{'Filename':'" + song.Replace("\\", "\\\\") + "','Duration':'215.5'}]"));
            string clips = Write("clips.json", Json("[{'Filename':'" + clip.Replace("\\", "\\\\") + "','Duration':'90.5'}]"));
            var media = new List<ISelectableItem>();
            var memos = new List<ISelectableItem>();
            CultureInfo culture = CultureInfo.CurrentCulture;
            // German formatting uses a comma as the decimal separator, so a parse that depends on
            // the current culture would not read '215.5' as 215.5.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                new MusiParse().ParseJsonInfo(Json("{'music_file_path':['" + songs.Replace("\\", "\\\\") + "']}"), media);
                new VideoParse().ParseJsonInfo(Json("{'video_file_path':['" + clips.Replace("\\", "\\\\") + "']}"), media);
                new VoicememoParse().ParseJsonInfo(Json("{'voice_memos_items':[{'datetime':1700000100,'media_backup':'" + memo.Replace("\\", "\\\\") + "'}]}"), memos);
            }
            finally
            {
                // CurrentCulture belongs to the thread, so it is restored before other tests run
                // on the same thread.
                CultureInfo.CurrentCulture = culture;
            }

            // Both parsers append to the same list, so the durations are sorted before comparing
            // and the order of appending is not asserted.
            Assert.Equal(new[] { 215.5, 90.5 }, media.Select(i => ((BackupMediaInfo)i).Info.TimeLen).OrderByDescending(d => d));
            Assert.Equal(TimeHelper.DoubleTimeStampToDateTime(1700000100), Assert.IsType<BackupVoicememoInfo>(Assert.Single(memos)).Info.Date);
        }
    }
}
