/*
 * Deletes contacts and contact groups on a device through the contact manager. The constructor
 * subscribes to the delete-end event, and its handler overwrites SuccedCount and FailedCount. The
 * counters therefore show the last reported batch rather than a running total. Each method returns
 * 100009 for a blank device id or a missing key or key list before calling the manager.
 */
using System.Collections.Generic;

using TS.Foundation.Data.Contact;
using TS.Foundation.Data.File;
using TS.Foundation.Message.Contact;
using TS.Service.ManagerEncaps;
namespace ICareFone.Logic.Manager
{
    public class ContactDelete : ContactManagerBase
    {
        /// <summary>
        /// The handler is never removed in this class, so every delete-end event from the manager
        /// updates this instance while it lives.
        /// </summary>
        public ContactDelete()
        {
            this._iContactManager.ActionDeleteContactEnd += DeleteContactEnd;
        }

        private void DeleteContactEnd(DeleteContactEnd obj)
        {
            FailedCount = obj.DeleteFail;
            SuccedCount = obj.DeleteSuccess;      
        }
        #region 删除联系人
        /// <summary>
        /// 删除联系人
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="key">联系人记录</param>
        /// <returns></returns>
        public int DeleteContact(string handle, string key)
        {
            if(string.IsNullOrWhiteSpace(handle)||string.IsNullOrWhiteSpace(key))
            {
                return 100009;
            }
            return _iContactManager.DeleteContact(handle, key);
        }
        /// <summary>
        /// 删除多个联系人
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="keys"></param>
        /// <returns></returns>
        public int DeleteContacts(string handle, List<string> keys)
        {
            // An empty key list passes this check and goes to the manager.
            if (string.IsNullOrWhiteSpace(handle) || keys == null)
            {
                return 100009;
            }
            System.Threading.Thread.Sleep(100);
            return _iContactManager.DeleteContacts(handle, keys);
        }
        #endregion

        #region 删除分组
        /// <summary>
        /// 删除分组
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public int DeleteGroup(string handle, string key)
        {
            if (string.IsNullOrWhiteSpace(handle) || string.IsNullOrWhiteSpace(key))
            {
                return 100009;
            }
            return _iContactManager.DeleteGroup(handle, key);
        }
        #endregion
    }
}
