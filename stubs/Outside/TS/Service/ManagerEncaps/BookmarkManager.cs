// Stand-in for the maker's TS.Service.ManagerEncaps.BookmarkManager (not published): keeps each device's bookmarks in
// memory, keyed by name; ParseHtmlToBookmarks imports the links of a browser's exported bookmark HTML file into a
// folder of the name given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using TS.Foundation.Data.Bookmark;
using TS.Foundation.Message.Bookmark;

namespace TS.Service.ManagerEncaps
{
    public class BookmarkManager
    {
        private static readonly Regex _link = new Regex("<a\\s[^>]*href=\"([^\"]*)\"[^>]*>(.*?)</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private readonly Dictionary<string, List<BookmarkInfoWrapper>> _devices = new Dictionary<string, List<BookmarkInfoWrapper>>();

        public event Action<BookmarkDeleteCompletedMessage> ActionBookmarkDeleteCompleted;
        public event Action<BookmarkFolderDeleteCompletedMessage> ActionBookmarkFolderDeleteCompleted;
        public event Action<BookmarkImportCompletedMessage> ActionBookmarkImportCompleted;
        public event Action<BookmarkFolderImportCompletedMessage> ActionBookmarkFolderImportCompleted;

        public int QueryBookmarks(string deviceId, ref List<BookmarkInfoWrapper> bookmarks)
        {
            bookmarks.AddRange(DeviceStore.Of(_devices, deviceId));
            return 0;
        }

        public int ImportBookmark(string deviceId, BookmarkInfoWrapper bookmark)
        {
            List<BookmarkInfoWrapper> bookmarks = DeviceStore.Of(_devices, deviceId);
            bookmarks.RemoveAll(o => o.Name == bookmark.Name);
            bookmarks.Add(bookmark);
            return 0;
        }

        public int ImportBookmarks(string deviceId, List<BookmarkInfoWrapper> bookmarks)
        {
            bookmarks.ForEach(o => ImportBookmark(deviceId, o));
            ActionBookmarkImportCompleted?.Invoke(new BookmarkImportCompletedMessage { ImportSuccess = bookmarks.Count });
            return 0;
        }

        public int ParseHtmlToBookmarks(string deviceId, string htmlPath, string name, int fileCount)
        {
            if (!File.Exists(htmlPath))
            {
                return 100010;
            }
            List<BookmarkInfoWrapper> bookmarks = _link.Matches(File.ReadAllText(htmlPath)).Cast<Match>()
                .Select(o => new BookmarkInfoWrapper { Url = WebUtility.HtmlDecode(o.Groups[1].Value), Name = WebUtility.HtmlDecode(o.Groups[2].Value), Location = name })
                .ToList();
            ActionBookmarkFolderImportCompleted?.Invoke(new BookmarkFolderImportCompletedMessage { ImportSuccess = 1 });
            return ImportBookmarks(deviceId, bookmarks);
        }

        public int ModifyBookmark(string deviceId, BookmarkInfoWrapper bookmark)
        {
            List<BookmarkInfoWrapper> bookmarks = DeviceStore.Of(_devices, deviceId);
            int index = bookmarks.FindIndex(o => o.Name == bookmark.Name);
            if (index < 0)
            {
                return 100000;
            }
            bookmarks[index] = bookmark;
            return 0;
        }

        public int DeleteBookmark(string deviceId, string key)
        {
            return DeviceStore.Of(_devices, deviceId).RemoveAll(o => o.Name == key) > 0 ? 0 : 100000;
        }

        /// <summary>A key that names a folder deletes the folder with its bookmarks.</summary>
        public int DeleteBookmarks(string deviceId, List<string> keys)
        {
            List<BookmarkInfoWrapper> bookmarks = DeviceStore.Of(_devices, deviceId);
            List<string> folders = keys.Where(k => bookmarks.Exists(o => o.Location == k)).ToList();
            folders.ForEach(k => bookmarks.RemoveAll(o => o.Location == k));
            int deleted = keys.Except(folders).Count(k => DeleteBookmark(deviceId, k) == 0);
            int failed = keys.Count - folders.Count - deleted;
            ActionBookmarkFolderDeleteCompleted?.Invoke(new BookmarkFolderDeleteCompletedMessage { DeleteSuccess = folders.Count });
            ActionBookmarkDeleteCompleted?.Invoke(new BookmarkDeleteCompletedMessage { DeleteSuccess = deleted, DeleteFail = failed });
            return failed == 0 ? 0 : 100000;
        }
    }
}
