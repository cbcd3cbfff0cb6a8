/*
 * Base for the file classes. Unlike the other bases, it creates its own FileManager with new, so
 * each instance has a separate manager. It also exposes path checks, temp-file cleanup and
 * cancellation, and none of these validate the device id.
 */
using TS.Service.ManagerEncaps;
using TS.Foundation.Message.Files;
using TS.Common.Helper;

namespace ICareFone.Logic.Manager
{
    public class FileManagerBase : ManagerBase
    {
        protected FileManager _iFileManager = new FileManager();
        /// <summary>
        /// 传入路径是否存在
        /// </summary>
        /// <param name="deviceID">设备ID</param>
        /// <param name="path">设备中的相对路径</param>
        /// <returns>存在返回true,否则返回false</returns>
        public bool PathIsExist(string deviceID, string path)
        {
            return _iFileManager.PathIsExist(deviceID, path);
        }
        /// <summary>
        /// 清理缓存文件
        /// </summary>
        /// <param name="deviceID">设备ID</param>
        /// <returns>result value</returns>
        public int CleanTempFiles(string deviceID)
        {
            return _iFileManager.CleanTempFiles(deviceID);
        }
        /// <summary>
        /// 取消操作
        /// </summary>
        public void CancelOperation()
        {
            _iFileManager.CancelOperation();
        }
    }

}
