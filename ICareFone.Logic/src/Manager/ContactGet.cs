/*
 * Loads a device's contacts and groups into two lists exposed through Contacts and Groups. It also
 * builds a contact's headshot image as bytes. Neither method checks the device id before calling
 * the contact manager.
 */
using System.Collections.Generic;

using TS.Foundation.Data.Contact;
using TS.Foundation.Data.File;
using TS.Foundation.Message.Contact;
using TS.Service.ManagerEncaps;
namespace ICareFone.Logic.Manager
{
    public class ContactGet : ContactManagerBase
    {
        #region 获取列表初级数据联系人+分组
        private List<GroupInfoWrapper> lstGroups = new List<GroupInfoWrapper>();
        public List<GroupInfoWrapper> Groups
        {
            get
            {
                return lstGroups;
            }
        }
        private List<ContactInfoWrapper> lstContacts = new List<ContactInfoWrapper>();
        public List<ContactInfoWrapper> Contacts { get { return lstContacts; } }

        /// <summary>
        /// 获取包括联系人分组等结果集
        /// </summary>
        /// <param name="deviceID"></param>
        /// <returns></returns>
        public int QueryContactAndGroup(string deviceID)
        {
            // Both lists are emptied first so a query never shows leftovers from the previous one.
            // The manager may also replace them through ref.
            this.lstGroups.Clear();
            this.lstContacts.Clear();
            System.Threading.Thread.Sleep(100);
            return _iContactManager.QueryContactAndGroup(deviceID, ref lstGroups, ref lstContacts);
        }
        #endregion

        #region  头像
        /// <summary>
        /// 获取联系人头像
        /// </summary>
        /// <param name="localPath">联系人本地地址</param>
        /// <returns></returns>
        public byte[] GetHeadShotBtyes(string deviceid, string localPath)
        {
            // Stays null unless BuildHeadshot assigns it, so callers must handle a null result. A
            // nonzero code is only logged, and whatever bytes are held are still returned.
            byte[] bytes=null;
            int ivalue=_iContactManager.BuildHeadshot(deviceid, localPath, ref bytes);
            if (ivalue != 0)
                TS.Common.Helper.LogHelper.WriteErrorLog("GetHeadShotBtyes Error,ivalue={0}", ivalue);
            return bytes;
        }
        #endregion
    }
}
