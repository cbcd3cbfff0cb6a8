/*
 * Deletes bookmarks on a device through the bookmark manager and tallies the results.
 * DeleteBookmarks zeroes the counters, subscribes this instance's two completion handlers, runs
 * the delete and then unsubscribes, so only events raised during that call are counted. Bookmark
 * results feed both the per-bookmark and the overall counters, while folder results feed only the
 * overall ones. DeleteBookmark deletes a single key and leaves the counters alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TS.Foundation.Data.Bookmark;
using TS.Foundation.Data.File;
using TS.Foundation.Message.Bookmark;
using TS.Service.ManagerEncaps;
using TS.Common.Helper;
namespace ICareFone.Logic.Manager
{
    public class BookmarkDelete : BookmarkManagerBase
    {
        /// <summary>
        /// Guards the counter updates in case completion events arrive on more than one thread,
        /// since += on a property is not atomic.
        /// </summary>
        private object syncLock = new object();

        private void FolderDeleteCompleted(BookmarkFolderDeleteCompletedMessage obj)
        {
            lock (syncLock)
            {
                // Folder results go only into the overall totals, not into the Bookmark counters.
                this.SuccedCount += obj.DeleteSuccess;
                this.FailedCount += obj.DeleteFail;
            }
        }

        private void DeleteCompleted(BookmarkDeleteCompletedMessage obj)
        {
            lock (syncLock)
            {
                this.BookmarkSuccedCount += obj.DeleteSuccess;
                this.BookmarkFailedCount += obj.DeleteFail;
                this.SuccedCount += obj.DeleteSuccess;
                this.FailedCount += obj.DeleteFail;
            }
        }


        /// <summary>
        /// 删除书签
        /// </summary>
        /// <param name="handle">设备ID</param>
        /// <param name="key">书签名称</param>
        /// <returns></returns>
        public int DeleteBookmark(string handle, string key)
        {
            if (string.IsNullOrWhiteSpace(handle) || string.IsNullOrWhiteSpace(key))
            {
                return 100009;
            }
            return _iBookmarkManager.DeleteBookmark(handle, key);
        }
        /// <summary>
        /// 删除多个书签
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="key">书签名称集合</param>
        /// <returns></returns>
        public int DeleteBookmarks(string handle, List<String> key)
        {
            // The counters are reset before validation, so a rejected call still reports zero
            // results. TotalCount becomes the key count, or 0 for a null list.
            ResetResultCount(key == null ? 0 : key.Count);
            // ResetResultCount does not touch the per-bookmark counters, so they are zeroed here.
            BookmarkFailedCount = 0;
            BookmarkSuccedCount = 0;

            if (string.IsNullOrWhiteSpace(handle) || key == null)
            {
                return 100009;
            }
            System.Threading.Thread.Sleep(100);
            // The handlers are attached only for this delete, since the manager is shared.
            _iBookmarkManager.ActionBookmarkDeleteCompleted += this.DeleteCompleted;
            _iBookmarkManager.ActionBookmarkFolderDeleteCompleted += this.FolderDeleteCompleted;
            int iret = _iBookmarkManager.DeleteBookmarks(handle, key);
            _iBookmarkManager.ActionBookmarkDeleteCompleted -= this.DeleteCompleted;
            _iBookmarkManager.ActionBookmarkFolderDeleteCompleted -= this.FolderDeleteCompleted;
            return iret;
        }
    }
}
