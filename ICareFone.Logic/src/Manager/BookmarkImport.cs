/*
 * Imports bookmarks to a device, either one at a time, as a list, or parsed from an HTML file, and
 * counts the outcomes. The constructor subscribes to the bookmark and folder import completion
 * events. Each event adds to the overall counters and to the matching per-type counters. Counts
 * therefore build up over every import for the object's lifetime. RefreshTheData zeroes the
 * per-type counters before a new run, but SuccedCount and FailedCount are not reset in this class.
 */
using System.Collections.Generic;

using TS.Foundation.Data.Bookmark;
using TS.Foundation.Data.File;
using TS.Foundation.Message.Bookmark;
using TS.Service.ManagerEncaps;
using TS.Common.Helper;
namespace ICareFone.Logic.Manager
{
    public class BookmarkImport : BookmarkManagerBase
    {
        /// <summary>
        /// Serializes the two completion handlers, because both of them update SuccedCount and
        /// FailedCount.
        /// </summary>
        private object syncLock = new object();
        /// <summary>
        /// The handlers are added here and never removed in this class, so this instance counts
        /// every import completion the manager raises while it lives.
        /// </summary>
        public BookmarkImport()
        {
            _iBookmarkManager.ActionBookmarkImportCompleted += BookmarkImportCompleted;
            _iBookmarkManager.ActionBookmarkFolderImportCompleted += BookmarkFolderImportCompleted;
        }

        private void BookmarkFolderImportCompleted(BookmarkFolderImportCompletedMessage obj)
        {
            lock (syncLock)
            {
                this.SuccedCount += obj.ImportSuccess;
                this.FailedCount += obj.ImportFail;

                this.BookmarkFolderSuccedCount += obj.ImportSuccess;
                this.BookmarkFolderFailedCount += obj.ImportFail;
            }
        }

        private void BookmarkImportCompleted(BookmarkImportCompletedMessage obj)
        {
                lock (syncLock)
                {
                    this.SuccedCount += obj.ImportSuccess;
                    this.FailedCount += obj.ImportFail;

                    this.BookmarkSuccedCount += obj.ImportSuccess;
                    this.BookmarkFailedCount += obj.ImportFail;
                }
        }

        /// <summary>
        /// 刷新本类的成员变量当前导入计数值
        /// </summary>
        public void RefreshTheData()
        {
            this.BookmarkFolderSuccedCount = 0;
            this.BookmarkFolderFailedCount = 0;
            this.BookmarkSuccedCount = 0;
            this.BookmarkFailedCount = 0;
        }

        /// <summary>
        /// 导入单条书签
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="bookmark"></param>
        /// <returns></returns>
        public int ImportBookmark(string handle, BookmarkInfoWrapper bookmark)
        {
            if (string.IsNullOrWhiteSpace(handle) || bookmark == null)
            {
                return 100009;
            }
           return  _iBookmarkManager.ImportBookmark(handle, bookmark);
        }
        /// <summary>
        /// 导入多个书签
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="bookmarks"></param>
        /// <returns></returns>
        public int ImportBookmarks(string handle, List<BookmarkInfoWrapper> bookmarks)
        {
            if (string.IsNullOrWhiteSpace(handle) || bookmarks == null)
            {
                return 100009;
            }
            System.Threading.Thread.Sleep(100);
            return _iBookmarkManager.ImportBookmarks(handle, bookmarks);
        }

        /// <summary>
        /// 导入网页收藏夹
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="htmlPath"></param>
        /// <returns></returns>
        public int ImportHtmlBookmark(string handle, string htmlPath,string name,int fileCount)
        {
            // Only null is rejected for htmlPath and name, so an empty string still reaches the
            // parser. fileCount is passed through unchecked.
            if (string.IsNullOrWhiteSpace(handle) || htmlPath == null||name==null)
            {
                return 100009;
            }
            return _iBookmarkManager.ParseHtmlToBookmarks(handle, htmlPath,name, fileCount);
        }
    }
}
