/*
 * Deletes one book from a device through the book manager. A blank device id or a null book
 * returns 100009 without a manager call.
 */
using TS.Service.ManagerEncaps;
using TS.Foundation.Message.Files;
using TS.Common.Helper;

using TS.Foundation.Data.Book;
using TS.Foundation.Message;
using TS.Foundation.Message.Book;

namespace ICareFone.Logic.Manager
{
    public class BookDelete : BookManagerBase
    {
        /// <summary>
        /// 删除书签
        /// </summary>
        /// <param name="handle">设备ID</param>
        /// <param name="book">待删除的书签</param>
        /// <returns>0 成功，other failed</returns>
        public int DeleteBook(string handle, BookInfoWrapper book)
        {
            if (string.IsNullOrWhiteSpace(handle) || book == null)
            {
                return 100009;
            }
            // The ref passes this method's own copy of the reference, so the caller's variable is
            // unchanged whatever the manager assigns.
            return _iBookManager.DeleteBook(handle, ref book);
        }
    }
}
