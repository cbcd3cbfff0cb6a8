/*
 * Renames an item, or executes or opens it, at a device-relative path through the file manager
 * from the base class. The device id and every path argument must be non-blank, or the method
 * returns 100009 without reaching the manager.
 */
using TS.Service.ManagerEncaps;

namespace ICareFone.Logic.Manager
{
    public class FileEdit : FileManagerBase
    {
        /// <summary>
        /// 重命名文件或者文件夹
        /// </summary>
        /// <param name="deviceID">设备ID</param>
        /// <param name="remotePath">相对路径名称</param>
        /// <param name="newPath">相对路径名称</param>
        /// <returns>result value</returns>
        public int RenameFile(string deviceID, string remotePath, string newPath)
        {
            if (string.IsNullOrWhiteSpace(deviceID) || string.IsNullOrWhiteSpace(remotePath) || string.IsNullOrWhiteSpace(newPath))
            {
                return 100009;
            }
            // The manager's code comes back unchanged, so its own success or failure value reaches
            // the caller.
            return _iFileManager.RenameFile(deviceID, remotePath, newPath);
        }
        
        /// <summary>
        /// 执行或打开文件或文件夹
        /// </summary>
        /// <param name="deviceID">设备ID</param>
        /// <param name="remoteName">相对路径名称</param>
        /// <returns>result value</returns>
        public int ExecuteFile(string deviceID, string remoteName)
        {
            if (string.IsNullOrWhiteSpace(deviceID) || string.IsNullOrWhiteSpace(remoteName))
            {
                return 100009;
            }
            return _iFileManager.ExecuteFile(deviceID, remoteName);
        }
    }
}
