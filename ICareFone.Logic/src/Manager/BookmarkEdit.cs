/*
 * Sends an edited bookmark for a device to the bookmark manager and returns its code. A blank
 * device id or a null bookmark returns 100009 and never reaches the manager.
 */
using TS.Foundation.Data.Bookmark;
using TS.Foundation.Data.File;
using TS.Foundation.Message.Bookmark;
using TS.Service.ManagerEncaps;
using TS.Common.Helper;
namespace ICareFone.Logic.Manager
{
    public class BookmarkEdit :BookmarkManagerBase
    {
        /// <summary>
        /// 更改书签
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="bookmark"></param>
        /// <returns></returns>
        public int ModifyBookmark(string handle, BookmarkInfoWrapper bookmark)
        {
            if (string.IsNullOrWhiteSpace(handle) || bookmark == null)
            {
                return 100009;
            }
            return _iBookmarkManager.ModifyBookmark(handle, bookmark);
        }
    }
}
