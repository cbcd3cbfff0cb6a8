/*
 * Fetches a device's installed apps through the app manager from the base class and keeps them in
 * one list that callers read through Apps. GetApplications fills that list. GetApplicationsSize
 * and GetApplicationsIcon hand the same list to the manager by ref. Every method returns 100009
 * for a null, empty or whitespace device id and does not call the manager.
 */
using System.Collections.Generic;

using TS.Service.ManagerEncaps;
using TS.Foundation.Message.Files;
using TS.Common.Helper;

using TS.Foundation.Data.Book;
using TS.Foundation.Message;
using TS.Foundation.Message.Book;

using TS.Foundation.Data.App;

namespace ICareFone.Logic.Manager
{
    public class AppGet : AppManagerBase
    {
        private List<AppInfoWrapper> apps = new List<AppInfoWrapper>();

        public List<AppInfoWrapper> Apps
        {
            get { return apps; }
        }

        /// <summary>
        /// 拉取Apps信息
        /// </summary>
        /// <param name="deviceId">设备Id</param>
        /// <returns>0 返回成功</returns>
        public int GetApplications(string deviceId)
        {
            if (string.IsNullOrWhiteSpace(deviceId))
            {
                return 100009;
            }

            // The field is passed by ref, so the manager can replace the list itself, and Apps
            // then returns the new one.
            return _iAppManager.GetApplications(deviceId, ref this.apps, true);
        }


        public int GetApplicationsSize(string deviceId)
        {
            if (string.IsNullOrWhiteSpace(deviceId))
            {
                return 100009;
            }

            return _iAppManager.GetApplicationsSize(deviceId, ref this.apps);
        }

        public int GetApplicationsIcon(string deviceId)
        {
            if (string.IsNullOrWhiteSpace(deviceId))
            {
                return 100009;
            }

            return _iAppManager.GetApplicationsIcon(deviceId, ref this.apps);
        }
    }
}
