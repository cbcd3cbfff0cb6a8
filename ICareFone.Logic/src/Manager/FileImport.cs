/*
 * Writes to a device's file system through the base class's file manager, either by uploading a
 * local file, uploading a byte array, or creating a folder. Each method returns 100009 for a blank
 * device id, a blank path or null data before calling the manager. Otherwise it returns the
 * manager's code.
 */
using System.IO;

using TS.Service.ManagerEncaps;

namespace ICareFone.Logic.Manager
{
    public class FileImport : FileManagerBase
    {
        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="deviceID">设备ID</param>
        /// <param name="localPath">本地路径</param>
        /// <param name="remoteName">相对路径</param>
        /// <returns>result value</returns>
        public int PutFile(string deviceID,string localPath,string remoteName)
        {
            if (string.IsNullOrWhiteSpace(deviceID) || string.IsNullOrWhiteSpace(remoteName) || string.IsNullOrWhiteSpace(localPath))
            {
                return 100009;
            }
            // The manager takes the local path before the remote name, the same order as this
            // method's parameters.
            return _iFileManager.PutFile(deviceID, localPath, remoteName);
        }
        /// <summary>
        /// 上传数据
        /// </summary>
        /// <param name="deviceID">设备ID</param>
        /// <param name="remoteName">相对路径</param>
        /// <param name="data">数据</param>
        /// <returns></returns>
        public int PutFileData(string deviceID, string remoteName, byte[] data, long filesize)
        {
            // filesize is passed through unchecked, so it need not equal data.Length for this
            // method to call the manager.
            if (string.IsNullOrWhiteSpace(deviceID) || string.IsNullOrWhiteSpace(remoteName) || data == null)
            {
                return 100009;
            }
            return _iFileManager.PutFileData(deviceID, remoteName, data, filesize);
        }
        /// <summary>
        /// 新建文件夹
        /// </summary>
        /// <param name="deviceID">设备ID</param>
        /// <param name="Path">相对路径</param>
        /// <returns></returns>
        public int MkDir(string deviceID, string Path)
        {
            if (string.IsNullOrWhiteSpace(deviceID) || string.IsNullOrWhiteSpace(Path))
            {
                return 100009;
            }
            return _iFileManager.MkDir(deviceID, Path);
        } 
    }
}
