using System.Collections.Generic;

using TS.Foundation.Data.Bookmark;
using TS.Foundation.Data.File;
using TS.Service.ManagerEncaps;
using TS.Common.Helper;
namespace ICareFone.Logic.Manager
{
    public class BookmarkGet : BookmarkManagerBase
    {
        private List<BookmarkInfoWrapper> bookmarks = new List<BookmarkInfoWrapper>();
        public List<BookmarkInfoWrapper> Bookmarks { get { return bookmarks; } }
        /// <summary>
        /// 获取所有书签
        /// </summary>
        /// <param name="deviceID">设备ID</param>
        /// <returns></returns>
        public int QueryBookmarks(string deviceID)
        {
            // Do not trim here, the deviceID is the identifier, it be required long time later with original string.
            this.bookmarks.Clear();
            System.Threading.Thread.Sleep(100);
            return _iBookmarkManager.QueryBookmarks(deviceID, ref bookmarks);
        }
    }
}
