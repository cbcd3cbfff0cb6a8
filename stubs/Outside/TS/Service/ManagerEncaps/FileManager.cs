// Stand-in for the maker's TS.Service.ManagerEncaps.FileManager (not published): keeps each device's file system in
// memory (path → bytes, null for a folder), shared by every FileManager instance. Paths are '/'-separated.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TS.Foundation.Message.Files;

namespace TS.Service.ManagerEncaps
{
    public class FileManager
    {
        private static readonly Dictionary<string, Dictionary<string, byte[]>> _devices = new Dictionary<string, Dictionary<string, byte[]>>();

        public event Action<LoadFileProgressMessage> ActionLoadFileProgress;

        private static string Norm(string path)
        {
            return "/" + string.Join("/", path.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries));
        }

        private static bool Under(string path, string folder)
        {
            return path == folder || path.StartsWith(folder == "/" ? "/" : folder + "/");
        }

        private static Dictionary<string, byte[]> Files(string deviceId)
        {
            Dictionary<string, byte[]> files = DeviceStore.Of(_devices, deviceId);
            files["/"] = null;
            return files;
        }

        public bool PathIsExist(string deviceId, string path)
        {
            return Files(deviceId).ContainsKey(Norm(path));
        }

        public int MkDir(string deviceId, string path)
        {
            Dictionary<string, byte[]> files = Files(deviceId);
            string current = "";
            foreach (string part in Norm(path).Split('/').Skip(1))
            {
                current += "/" + part;
                if (files.TryGetValue(current, out byte[] data) && data != null)
                {
                    return 100000;
                }
                files[current] = null;
            }
            return 0;
        }

        public int PutFileData(string deviceId, string remoteName, byte[] data, long fileSize)
        {
            string path = Norm(remoteName);
            if (MkDir(deviceId, path.Substring(0, path.LastIndexOf('/'))) != 0)
            {
                return 100000;
            }
            Files(deviceId)[path] = data;
            return 0;
        }

        public int PutFile(string deviceId, string localPath, string remoteName)
        {
            return File.Exists(localPath) ? PutFileData(deviceId, remoteName, File.ReadAllBytes(localPath), new System.IO.FileInfo(localPath).Length) : 100010;
        }

        public byte[] GetFileData(string deviceId, string remoteName)
        {
            return Files(deviceId).TryGetValue(Norm(remoteName), out byte[] data) ? data : null;
        }

        public int GetFile(string deviceId, string remoteName, string localName)
        {
            byte[] data = GetFileData(deviceId, remoteName);
            if (data == null)
            {
                return 100000;
            }
            File.WriteAllBytes(localName, data);
            ActionLoadFileProgress?.Invoke(new LoadFileProgressMessage { Percent = 100 });
            return 0;
        }

        public TS.Foundation.Data.File.FileInfo GetDirInfo(string deviceId, string remotePath)
        {
            string path = Norm(remotePath);
            return Files(deviceId).TryGetValue(path, out byte[] data)
                ? new TS.Foundation.Data.File.FileInfo { Path = path, IsDirectory = data == null, Size = data?.Length ?? 0 }
                : null;
        }

        /// <summary>The entries directly inside a folder; null when the folder does not exist.</summary>
        public List<TS.Foundation.Data.File.FileInfo> ListFile(string deviceId, string remoteName)
        {
            string folder = Norm(remoteName);
            Dictionary<string, byte[]> files = Files(deviceId);
            if (!files.TryGetValue(folder, out byte[] data) || data != null)
            {
                return null;
            }
            return files.Keys.Where(o => o != folder && Under(o, folder) && o.LastIndexOf('/') == (folder == "/" ? 0 : folder.Length))
                .OrderBy(o => o).Select(o => GetDirInfo(deviceId, o)).ToList();
        }

        public int DeleteFile(string deviceId, string remotePath)
        {
            Dictionary<string, byte[]> files = Files(deviceId);
            string path = Norm(remotePath);
            return files.TryGetValue(path, out byte[] data) && data != null && files.Remove(path) ? 0 : 100000;
        }

        public int DeleteFileOrDictionary(string deviceId, string remoteName)
        {
            Dictionary<string, byte[]> files = Files(deviceId);
            string path = Norm(remoteName);
            if (path == "/" || !files.ContainsKey(path))
            {
                return 100000;
            }
            files.Keys.Where(o => Under(o, path)).ToList().ForEach(o => files.Remove(o));
            return 0;
        }

        public int RenameFile(string deviceId, string remotePath, string newPath)
        {
            Dictionary<string, byte[]> files = Files(deviceId);
            string from = Norm(remotePath), to = Norm(newPath);
            if (from == "/" || !files.ContainsKey(from) || files.ContainsKey(to))
            {
                return 100000;
            }
            foreach (string key in files.Keys.Where(o => Under(o, from)).ToList())
            {
                files[to + key.Substring(from.Length)] = files[key];
                files.Remove(key);
            }
            return 0;
        }

        /// <summary>Nothing runs on the stand-in device; an existing path answers 0.</summary>
        public int ExecuteFile(string deviceId, string remoteName)
        {
            return PathIsExist(deviceId, remoteName) ? 0 : 100000;
        }

        /// <summary>No temporary files are made, so there is nothing to clean.</summary>
        public int CleanTempFiles(string deviceId)
        {
            return 0;
        }

        public void CancelOperation()
        {
        }
    }
}
