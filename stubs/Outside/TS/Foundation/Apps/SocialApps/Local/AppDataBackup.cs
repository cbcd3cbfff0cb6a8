// Stand-in for the maker's native chat-app backup/restore SDK (not published): keeps each device's app data in
// memory (device id → app id → relative path → bytes and time written). BackupAppData copies an app's data from a connected phone
// into a folder of this computer; RestoreAppData replaces the app's data on a connected phone with a folder's
// files. Both answer 20 when the phone is not connected, 100004 when the app is not installed, and 19 when the
// progress callback asks to stop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TS.Common.Helper;
using TS.Service;

namespace TS.Foundation.Apps.SocialApps.Local
{
    public class AppDataBackup
    {
        private static readonly Dictionary<string, Dictionary<string, byte[]>> _apps = new Dictionary<string, Dictionary<string, byte[]>>();
        private static readonly Dictionary<string, DateTime> _times = new Dictionary<string, DateTime>();

        private static Dictionary<string, byte[]> App(string deviceId, string appId, bool install)
        {
            lock (_apps)
            {
                string key = deviceId + "\n" + appId;
                if (!_apps.TryGetValue(key, out Dictionary<string, byte[]> files) && install)
                {
                    _apps[key] = files = new Dictionary<string, byte[]>();
                }
                return files;
            }
        }

        private static void Written(string deviceId, string appId, string path)
        {
            lock (_times)
            {
                _times[deviceId + "\n" + appId + "\n" + path] = DateTime.Now;
            }
        }

        /// <summary>Installs the app with no data; data already there stays.</summary>
        public void InstallApp(string deviceId, string appId)
        {
            App(deviceId, appId, true);
        }

        public bool IsAppInstalled(string deviceId, string appId)
        {
            return App(deviceId, appId, false) != null;
        }

        /// <summary>Writes one file of the app's data (the app is installed if it was not).</summary>
        public void WriteAppFile(string deviceId, string appId, string path, byte[] data)
        {
            Dictionary<string, byte[]> files = App(deviceId, appId, true);
            lock (files)
            {
                files[path] = data;
            }
            Written(deviceId, appId, path);
        }

        /// <summary>The app's files (path, size, time written); null when the app is not installed.</summary>
        public List<TS.Foundation.Data.File.FileInfo> ListAppFiles(string deviceId, string appId)
        {
            Dictionary<string, byte[]> files = App(deviceId, appId, false);
            if (files == null)
            {
                return null;
            }
            lock (files)
            {
                lock (_times)
                {
                    return files.Select(o => new TS.Foundation.Data.File.FileInfo { Path = o.Key, Size = o.Value.Length, ModifyTime = _times[deviceId + "\n" + appId + "\n" + o.Key] }).ToList();
                }
            }
        }

        /// <summary>One file of the app's data; null when it is missing.</summary>
        public byte[] ReadAppFile(string deviceId, string appId, string path)
        {
            Dictionary<string, byte[]> files = App(deviceId, appId, false);
            if (files == null)
            {
                return null;
            }
            lock (files)
            {
                return files.TryGetValue(path, out byte[] data) ? data : null;
            }
        }

        public int BackupAppData(string deviceId, string appId, string folder, Func<int, int, bool> progress)
        {
            int check = Check(deviceId, appId);
            if (check != 0)
            {
                return check;
            }
            Dictionary<string, byte[]> files = App(deviceId, appId, false);
            List<KeyValuePair<string, byte[]>> items;
            lock (files)
            {
                items = files.ToList();
            }
            return WriteFiles(items, folder, progress);
        }

        /// <summary>Writes the files (relative path → bytes) into the folder; 19 when the progress callback asks to stop.</summary>
        public static int WriteFiles(List<KeyValuePair<string, byte[]>> items, string folder, Func<int, int, bool> progress)
        {
            Directory.CreateDirectory(folder);
            for (int i = 0; i < items.Count; i++)
            {
                string target = Path.Combine(folder, items[i].Key.Replace('/', Path.DirectorySeparatorChar));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.WriteAllBytes(target, items[i].Value);
                if (!progress(i + 1, items.Count))
                {
                    return 19;
                }
            }
            return 0;
        }

        public int RestoreAppData(string deviceId, string appId, string folder, Func<int, int, bool> progress)
        {
            int check = Check(deviceId, appId);
            if (check != 0)
            {
                return check;
            }
            string[] paths = Directory.GetFiles(folder, "*", SearchOption.AllDirectories);
            Dictionary<string, byte[]> restored = new Dictionary<string, byte[]>();
            for (int i = 0; i < paths.Length; i++)
            {
                restored[Path.GetRelativePath(folder, paths[i]).Replace(Path.DirectorySeparatorChar, '/')] = File.ReadAllBytes(paths[i]);
                if (!progress(i + 1, paths.Length))
                {
                    return 19;
                }
            }
            Dictionary<string, byte[]> files = App(deviceId, appId, false);
            lock (files)
            {
                files.Clear();
                restored.ToList().ForEach(o => { files[o.Key] = o.Value; Written(deviceId, appId, o.Key); });
            }
            return 0;
        }

        private static int Check(string deviceId, string appId)
        {
            if (!IoC.Get<ApplicationContext>().GetDeviceService().IsDeviceConnected(deviceId))
            {
                return 20;
            }
            return App(deviceId, appId, false) == null ? 100004 : 0;
        }
    }
}
