/*
 * Exports one book from a device to a local path. While the export runs, the book manager's
 * progress messages go to ProgressChanged, and the hook is cleared afterwards.
 */
using TS.Service.ManagerEncaps;
using TS.Foundation.Message.Files;
using TS.Common.Helper;

using TS.Foundation.Data.Book;
using TS.Foundation.Message;
using TS.Foundation.Message.Book;

namespace ICareFone.Logic.Manager
{
    public class BookExport : BookManagerBase
    {
        public int ExportBooks(string deviceID, BookInfoWrapper bookInfo, string localPath)
        {
            if (string.IsNullOrWhiteSpace(deviceID) || bookInfo == null)
            {
                return 100009;
            }
            System.Threading.Thread.Sleep(100);
           
            _iBookManager.ActionBookProgress = ProgressChanged;
            int ivalue = _iBookManager.ExportBook(deviceID, ref bookInfo, localPath);
            // Clearing the hook keeps later book operations from reporting into this instance.
            _iBookManager.ActionBookProgress = null;
            return ivalue;
        }
    }
}
