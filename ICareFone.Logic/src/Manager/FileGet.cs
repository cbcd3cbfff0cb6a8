/*
 * Reads from a device's file system through the file manager held by the base class. It can copy a
 * file to a local path with progress, read a file into memory, or get directory information or a
 * listing. GetFile is the only method that reports progress, and it subscribes only for the
 * duration of the copy. Blank inputs give 100009 for GetFile but null for the other three methods.
 */
using System.Collections.Generic;
using System.IO;

using TS.Service.ManagerEncaps;
using TS.Foundation.Message.Files;
using TS.Common.Helper;
using TS.Foundation.Data.File;

namespace ICareFone.Logic.Manager
{
    public class FileGet : FileManagerBase
    {
        /// <summary>
        /// 板载文件改变事件
        /// </summary>
        /// <param name="obj">文件加载进度消息</param>
        private void LoadFileProgress(LoadFileProgressMessage  obj)
        {
            // Percent is forwarded as the manager reports it, with no scaling.
            OnProgressUpdated(obj.Percent, obj);
        } 
        /// <summary>
        /// 获取文件 
        /// </summary>
        /// <param name="deviceID">设备ID</param>
        /// <param name="remoteName">相对路径</param>
        /// <param name="localName">本地路径</param>
        /// <returns></returns>
        public int GetFile(string deviceID, string remoteName, string localName)
        {
            if (string.IsNullOrWhiteSpace(deviceID) || string.IsNullOrWhiteSpace(remoteName)|| string.IsNullOrWhiteSpace(localName))
            {
                return 100009; 
            }
            // Subscribing just around GetFile limits progress reports to this copy. The base class
            // creates a separate FileManager per instance, so a copy run by another FileGet does
            // not report here.
            _iFileManager.ActionLoadFileProgress += LoadFileProgress;
            int iresult = _iFileManager.GetFile(deviceID, remoteName, localName);
            _iFileManager.ActionLoadFileProgress -= LoadFileProgress;
            return iresult;
        }
        /// <summary>
        /// 获取文件
        /// </summary>
        /// <param name="deviceID">设备ID</param>
        /// <param name="remoteName">相对路径</param>
        /// <returns>文件数据</returns>
        public byte[] GetFileData(string deviceID, string remoteName)
        {
            if (string.IsNullOrWhiteSpace(deviceID) || string.IsNullOrWhiteSpace(remoteName))
            {
                // Blank input gives null here instead of an error code, the same as in GetDirInfo
                // and ListFile.
                return null;
            }
            return _iFileManager.GetFileData(deviceID, remoteName);
        }
        /// <summary>
        /// 获取目录信息
        /// </summary>
        /// <param name="deviceID">设备ID</param>
        /// <param name="remotePath">相对路径</param>
        /// <returns></returns>
        public TS.Foundation.Data.File.FileInfo GetDirInfo(string deviceID, string remotePath)
        {
            if (string.IsNullOrWhiteSpace(deviceID) || string.IsNullOrWhiteSpace(remotePath))
            {
                return null;
            }
            return _iFileManager.GetDirInfo(deviceID, remotePath);
        }
        /// <summary>
        /// 获取文件信息集合
        /// </summary>
        /// <param name="deviceID">设备ID</param>
        /// <param name="remoteName">相对路径</param>
        /// <returns></returns>
        public List<TS.Foundation.Data.File.FileInfo> ListFile(string deviceID, string remoteName)
        {
            if (string.IsNullOrWhiteSpace(deviceID) || string.IsNullOrWhiteSpace(remoteName))
            {
                return null;
            }
            return _iFileManager.ListFile(deviceID, remoteName);
        }
    }
}
