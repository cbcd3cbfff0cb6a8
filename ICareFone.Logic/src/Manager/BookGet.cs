using System.Collections.Generic;

using TS.Service.ManagerEncaps;
using TS.Foundation.Message.Files;
using TS.Common.Helper;

using TS.Foundation.Data.Book;
using TS.Foundation.Message;
using TS.Foundation.Message.Book;

namespace ICareFone.Logic.Manager
{
    public class BookGet : BookManagerBase
    {
        public List<BookInfoWrapper> Books { get; private set; } = new List<BookInfoWrapper>();
        public BookGet()
        {
            // Books are collected through this event, not a return value. The handler is attached
            // only while this instance runs a query, because the manager is a singleton.
        }

        void BookQuery(BookQueryMessage obj)
        {
            this.Books.Add(obj.BookInfo);
        }

        /// <summary>
        /// 查询所有书签
        /// @andriod serialNumber
        /// </summary>
        /// <param name="deviceID">设备Id</param>
        /// <returns>0 返回成功</returns>
        public int QueryBooks(string deviceID)
        {
            if (string.IsNullOrWhiteSpace(deviceID))
            {
                return 100009;
            }

            // The list is cleared before the query because the event handler only appends. Without
            // this, a second query would duplicate entries.
            this.Books.Clear();
            System.Threading.Thread.Sleep(100);
            _iBookManager.ActionBookQuery += BookQuery;
            try
            {
                return _iBookManager.GetBookInfo(deviceID);
            }
            finally
            {
                _iBookManager.ActionBookQuery -= BookQuery;
            }
        }

        /// <summary>
        /// 获取书签大小
        /// </summary>
        /// <param name="deviceId">设备ID</param>
        /// <param name="bookInfo">书签信息</param>
        /// <returns>0 成功，others failed</returns>
        public int GetBookSize(string deviceId, BookInfoWrapper bookInfo)
        {
            if (string.IsNullOrWhiteSpace(deviceId) || bookInfo == null)
            {
                return 100009; 
            }

            // The book is passed by ref, so the manager may update the wrapper with its size.
            return _iBookManager.GetBookSize(deviceId, ref bookInfo);
        }  

    }
}
