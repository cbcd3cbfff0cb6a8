/*
 * Base for the logic classes that run device operations and report on them. It implements the
 * IEventProgressor callbacks, each of which is optional. It keeps success, failure and per-type
 * bookmark counters plus a current index, and turns index and total into a progress fraction.
 * Subclasses reset the counters with ResetResultCount and then raise progress through
 * UpdateProgress or OnProgressUpdated. AppVersionCompare also checks an installed app's version
 * against a required one.
 */
using System;
using System.Collections.Generic;
using TS.Service;
using TS.Common.Helper;
using TS.Foundation.Data;
using TS.Foundation;
using TS.Foundation.Data.Device;
using TS.Foundation.Data.App;
namespace ICareFone.Logic
{
    public class ProcessBase : IEventProgressor
    {
        /// <summary>
        /// Resolved with IoC.Get when each instance is created, and used for logging and to reach
        /// the app manager.
        /// </summary>
        protected ApplicationContext _AppContext
            = IoC.Get<ApplicationContext>();
        protected int _succedCount = 0;
        protected int _failedCount = 0;
        protected int _bookmarkSuccedCount =0;
        protected int _BookmarkFolderSuccedCount = 0;
        protected int _BookmarkFolderFailedCount = 0;
        protected int _BookmarkSuccedCount = 0;
        protected int _BookmarkFailedCount = 0;
        protected int _currentIndex = 0;
        protected long _currentSize = 0;
        private object syncLock = new object();
        public ProcessBase()
        {
        }
        #region IEventProgessor
        public Func<object, bool> FuncProcessStarted { get; set; }
        public Action<double, object> ActionProgressUpdated { get; set; }
        public Func<bool> FuncProcessCancelled { get; set; }

        /// <summary>
        /// With no callback registered a process may start; otherwise the callback's answer
        /// decides.
        /// </summary>
        protected virtual bool OnProcessStarted(object obj)
        {
            if (FuncProcessStarted != null)
                return FuncProcessStarted(obj) == true;

            return true;
        }

        protected void OnProgressUpdated(double obj, object arg)
        {
            if (ActionProgressUpdated != null)
                ActionProgressUpdated(obj, arg);
        }

        /// <summary>
        /// Returns true only when a callback is set and reports a cancel. In that case obj must be
        /// non-null, because ToString is called on it for the log.
        /// </summary>
        protected bool OnProcessCancelled(object obj)
        {
            if (FuncProcessCancelled != null && FuncProcessCancelled() == true)
            {
                _AppContext.WriteLog("Process Cancelled:{0}", obj.ToString());
                return true;
            }
            else
                return false;
        }
        #endregion
        #region  处理结果统计，供进度条更新时需要。

        public bool IsFinish { get; protected set; }
        public int SuccedCount
        {
            get { return _succedCount; }
            protected set { _succedCount = value; }
        }
        public int FailedCount
        {
            get { return _failedCount; }
            protected set { _failedCount = value; }
        }

        public int BookmarkFolderSuccedCount
        {
            get { return _BookmarkFolderSuccedCount; }
            protected set { _BookmarkFolderSuccedCount = value; }
        }

        public int BookmarkFolderFailedCount
        {
            get { return _BookmarkFolderFailedCount; }
            protected set { _BookmarkFolderFailedCount = value; }
        }

        public int BookmarkSuccedCount
        {
            get { return _BookmarkSuccedCount; }
            protected set { _BookmarkSuccedCount = value; }
        }

        public int BookmarkFailedCount
        {
            get { return _BookmarkFailedCount; }
            protected set { _BookmarkFailedCount = value; }
        }

        /// <summary>
        /// Runs under a lock and zeroes the overall counters, the index and the current size. It
        /// does not reset TotalSize or the bookmark and folder counters.
        /// </summary>
        protected virtual void ResetResultCount(int total)
        {
            lock(syncLock)
            {
                IsFinish = false;
                SuccedCount = 0;
                FailedCount = 0;
                _currentIndex = 0;
                _currentSize = 0;
                TotalCount = total;
            }
        }

        protected int CurrentIndex
        {
            get { return _currentIndex; }
        }

        public int TotalCount { get; protected set; }

        public long TotalSize { get; protected set; }

        /// <summary>
        /// Interlocked makes each increment atomic, so parallel workers can call this without a
        /// lock.
        /// </summary>
        protected void IncreaseSucceedCount()
        {
            System.Threading.Interlocked.Increment(ref _succedCount);
        }

        protected void IncreaseFailedCount()
        {
            System.Threading.Interlocked.Increment(ref _failedCount);
        }
        #endregion
        #region progress update .

        protected void UpdateProgress(object obj = null)
        {
            // The index is raised atomically before reporting, so the first call reports 1 of
            // TotalCount. With a total of 4, successive calls report 0.25, 0.5, 0.75 and 1.0.
            System.Threading.Interlocked.Increment(ref _currentIndex);
            UpdateProgress(_currentIndex, TotalCount, obj);
        }

        protected void UpdateProgress(int currentIndex, int totalCount, object obj = null)
        {
            // A zero total is replaced by 1 only for the division, so the fraction then equals the
            // index, while RunInfo still receives the real total.
            int t = totalCount == 0 ? 1 : totalCount;

            OnProgressUpdated(
                ((double)currentIndex / t),
                new RunInfo(0, obj, currentIndex, totalCount));
        }
        #endregion
        /// <summary>
        /// 比较已安装的app与传入的version
        /// </summary>
        /// <param name="deviceID"></param>
        /// <param name="version">需要对比的版本号</param>
        /// <param name="appIdentifier">app标识</param>
        /// <returns>当不存在时返回false，当已安装的app版本小于传入的version时返回false</returns>
        public bool AppVersionCompare(string deviceID, Version version = null, string appIdentifier = "com.Peldabex.iCareFone")
        {
            bool result = false;
            Version minversion = null;
            var appmanager = this._AppContext.GetAppManager();
            List<AppInfoWrapper> appInfos = new List<AppInfoWrapper>();
            int ivalue = appmanager.GetApplications(deviceID, ref appInfos, true);
            // Any non-success code from the manager ends the check with false.
            if (ivalue != TSErrorCode.I_Success) return result;
            for (int i = 0; i < appInfos.Count; i++)
            {
                // string.Compare here is case-sensitive, so the identifier must match exactly,
                // including case; the first match wins.
                if (string.Compare(appInfos[i].Identifier, appIdentifier) == 0)
                {
                    // new Version throws if the installed version string is not in a form it
                    // accepts, such as a lone number or text.
                    minversion = new Version(appInfos[i].Version);
                    break;
                }
            }
            if (minversion != null)
            {
                // The result is true when no version is required, or when the required one is at
                // most the installed one. Against installed 2.1.0, a required 2.0 gives true and a
                // required 3.0 gives false.
                if ((version == null) || version.CompareTo(minversion) <= 0)
                {
                    result = true;
                }
            }
            return result;
        }
    }
}
