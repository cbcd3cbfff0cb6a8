/*
 * Sends edited contacts and group changes for a device to the contact manager and returns its
 * code. Bad input is rejected with 100009 first.
 */
using System.Collections.Generic;

using TS.Foundation.Data.Contact;
using TS.Foundation.Data.File;
using TS.Foundation.Message.Contact;
using TS.Service.ManagerEncaps;
namespace ICareFone.Logic.Manager
{
    public class ContactEdit :ContactManagerBase
    {
        #region 修改联系人
        /// <summary>
        /// 修改联系人-含图片
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="contact"></param>
        /// <returns></returns>
        public int ModifyContact(string handle,ContactInfoWrapper contact)
        {
            if (string.IsNullOrWhiteSpace(handle)||contact==null)
            {
                return 100009;
            }
            // The ref gives the manager this method's own copy of the reference, so anything it
            // assigns is not seen by the caller.
            return _iContactManager.ModifyContact(handle, ref contact);
        }
        #endregion

        #region 修改分组
        /// <summary>
        /// 修改分组
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="groups"></param>
        /// <returns></returns>
        public int ModifyGroups(string handle, List<GroupInfoWrapper> groups)
        {
            // Unlike the other checks, this one also rejects an empty group list, so the manager
            // never receives zero groups.
            if (string.IsNullOrWhiteSpace(handle) || groups == null||groups.Count==0)
            {
                return 100009;
            }
            return _iContactManager.ModifyGroups(handle,groups);
        }
        #endregion
    }
}
