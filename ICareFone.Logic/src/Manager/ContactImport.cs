/*
 * Imports contacts to a device and reports progress and totals. The constructor subscribes to the
 * per-contact and end-of-import events. Each contact message becomes a percentage for the progress
 * callback, and the end message overwrites SuccedCount and FailedCount. ImportContacts logs any
 * exception from the manager and returns 100000 instead.
 */
using System;
using System.Collections.Generic;

using TS.Foundation.Data.Contact;
using TS.Foundation.Data.File;
using TS.Foundation.Message.Contact;
using TS.Service.ManagerEncaps;
using TS.Common.Helper;
namespace ICareFone.Logic.Manager
{
    public class ContactImport : ContactManagerBase
    {
        public ContactImport()
        {
            this._iContactManager.ActionImportContact += OnImportingContact;
            this._iContactManager.ActionImportContactEnd += OnImportContactEnd;
        }

        private void OnImportingContact(ImportContactMessage obj)
        {
            // Current is treated as zero-based and the result is on a 0 to 100 scale: Current 0 of
            // Total 4 gives 25, and Current 3 gives 100.
            OnProgressUpdated((obj.Current + 1) * 100.0 / (obj.Total), obj);
        }

        private void OnImportContactEnd(ImportContactEnd obj)
        {
            FailedCount = obj.ImportFail;
            SuccedCount = obj.ImportSuccess;
        }

        #region 导入联系人
        /// <summary>
        /// 导入联系人
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="contact"></param>
        /// <returns></returns>
        public int ImportContact(string handle, ref ContactInfoWrapper contact)
        {
            if (string.IsNullOrWhiteSpace(handle)||contact==null)
            {
                return 100009;
            }
            return _iContactManager.ImportContact(handle, ref contact);
        }
        /// <summary>
        /// 导入多个联系人
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="contacts"></param>
        /// <returns></returns>
        public int ImportContacts(string handle, List<ContactInfoWrapper> contacts)
        {
            if (string.IsNullOrWhiteSpace(handle) || contacts == null)
            {
                return 100009;
            }
            System.Threading.Thread.Sleep(100);
            // This code is returned only when ImportContacts throws; otherwise the manager's
            // result replaces it.
            int ivalue = 100000;
            try
            {
                ivalue = _iContactManager.ImportContacts(handle, contacts);
            }
            catch (Exception ex)
            {
                LogHelper.WriteExceptionLog("ContactImport.ImportContacts", ex);
            }
            return ivalue;
        }
        #endregion
    }
}
