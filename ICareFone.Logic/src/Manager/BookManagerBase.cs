/*
 * Base for the book classes. It holds the book manager from IoC.GetOrNewSigton, converts the
 * manager's progress messages to a fraction for the progress callback, and forwards Stop as a
 * cancel request.
 */
using TS.Service.ManagerEncaps;
using TS.Foundation.Message.Files;
using TS.Common.Helper;

using TS.Foundation.Data.File;
using TS.Foundation.Message.Book;
using TS.Foundation.Data.Book;

namespace ICareFone.Logic.Manager
{
    public class BookManagerBase : ManagerBase
    {
        protected BookManager _iBookManager = IoC.GetOrNewSigton<BookManager>(true);

        protected void ProgressChanged(BookProgressMessage o)
        {
            // Multiplying by 1.0 makes the division floating point, so Current 3 of Total 4
            // reports 0.75 instead of 0.
            OnProgressUpdated((o.Current*1.0 / o.Total), o);
        }

        /// <summary>
        /// 取消操作
        /// </summary>
        /// <help>
        /// /// <code>
        /// BookManager.CancelOperation();
        /// </code>
        /// </help>
        public void Stop()
        {
            this._iBookManager.CancelOperation();
        }

    }

}
