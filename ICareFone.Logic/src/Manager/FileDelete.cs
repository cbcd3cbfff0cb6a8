/*
 * Removes a file, or a file or folder, at a device-relative path through the file manager owned by
 * the base class. Both methods return 100009 for a blank device id or path. Otherwise they pass
 * the manager's code through unchanged.
 */
using TS.Service.ManagerEncaps;

namespace ICareFone.Logic.Manager
{
    public class FileDelete : FileManagerBase
    {
        /// <summary>
        /// 删除文件或者文件夹
        /// </summary>
        /// <param name="deviceID">设备ID</param>
        /// <param name="remoteName">相对路径名称</param>
        /// <returns></returns>
        public int DeleteFileOrDictionary(string deviceID, string remoteName)
        {
            if (string.IsNullOrWhiteSpace(deviceID) || string.IsNullOrWhiteSpace(remoteName))
            {
                return 100009;
            }
            // This call accepts a folder as well as a file, while DeleteFile below uses the
            // manager's file-only call.
            return _iFileManager.DeleteFileOrDictionary(deviceID, remoteName);
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="deviceID">设备ID</param>
        /// <param name="remotePath">相对路径名字</param>
        /// <returns></returns> 
        public int DeleteFile(string deviceID, string remotePath)
        {
            if (string.IsNullOrWhiteSpace(deviceID) || string.IsNullOrWhiteSpace(remotePath))
            {
                return 100009;
            }
            return _iFileManager.DeleteFile(deviceID, remotePath);
        }
    }
}
