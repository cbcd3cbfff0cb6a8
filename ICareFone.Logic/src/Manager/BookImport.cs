/*
 * Imports a local book file to a device through the book manager and forwards its progress
 * messages to ProgressChanged for the length of the call. Blank arguments give 100009 and a path
 * that File.Exists rejects gives 100010, both before the manager is reached.
 */
using System.IO;

using TS.Service.ManagerEncaps;
using TS.Foundation.Message.Files;
using TS.Common.Helper;

using TS.Foundation.Data.Book;
using TS.Foundation.Message;
using TS.Foundation.Message.Book;

namespace ICareFone.Logic.Manager
{
    public class BookImport : BookManagerBase
    {
        /// <summary>
        /// 导入书签
        /// </summary>
        /// <param name="handle">设备ID</param>
        /// <param name="bookPath">待导入的书签文件路径</param>
        /// <returns>0 成功，other failed</returns>
        public int ImportBook(string handle, string bookPath)
        {
            if (string.IsNullOrWhiteSpace(handle) || string.IsNullOrWhiteSpace(bookPath))
            {
                return 100009;
            }

            // File.Exists also returns false for a directory or for a path the process cannot
            // read, so those get 100010 too.
            if (!File.Exists(bookPath))
            {
                return 100010;
            }
            this._iBookManager.ActionBookProgress = ProgressChanged;
            int iresult = _iBookManager.ImportBook(handle, bookPath);
            this._iBookManager.ActionBookProgress = null;
            return iresult;
        }

    }
}
