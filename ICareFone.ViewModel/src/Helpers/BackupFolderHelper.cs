using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using ICareFone.ViewModel.Enums;
using TS.Common.Helper;
using TS.Foundation.Apps.SocialApps.Local;
using TS.Foundation.Data.Backup;

namespace ICareFone.ViewModel.Helpers
{
    /// <summary>
    /// The program's own backups: one folder per backup, an iPhone app's data kept in the iTunes
    /// layout (Manifest.db, each file under its hashed id, Info.plist, Manifest.plist), an Android
    /// app's data as it is, and the entry of each in the backup list.
    /// </summary>
    public static class BackupFolderHelper
    {
        /// <summary>
        /// The folder the backups go to (setting); none set: &lt;largest disk&gt;\&lt;product&gt;\Backup.
        /// </summary>
        public static string BackupRoot { get; set; }

        /// <summary>
        /// A new folder for one backup: &lt;BackupRoot&gt;\&lt;app&gt;_&lt;time&gt;.
        /// </summary>
        public static string NewBackupFolder()
        {
            return DirectoryHelper.CreateFolder(BackupRoot ?? Path.Combine(DirectoryHelper.LargestDiskFolder, "Backup"), SocialAppsHelper.GetAppName() + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff"));
        }

        /// <summary>
        /// Copies an Android app's data (its chat database opened) into a new backup folder and lists it; its path.
        /// </summary>
        public static string SaveAndroidBackup(string appData, string source, string deviceName, string model)
        {
            string backup = Path.Combine(NewBackupFolder(), "Data");
            DiskHelper.CopyDirectory(appData, backup);
            AddToBackupList(backup, source, deviceName, model);
            return backup;
        }

        /// <summary>
        /// The iPhone backup domain of the app's files.
        /// </summary>
        public static string Domain(string appId)
        {
            return appId.StartsWith("net.whatsapp.", StringComparison.Ordinal) ? "AppDomainGroup-group." + appId + ".shared" : "AppDomain-" + appId;
        }

        /// <summary>
        /// Writes the app files of the flat folder as an iPhone backup of the device into the backup folder.
        /// </summary>
        public static void WriteIOSBackup(string flatFolder, string backupFolder, string domain, string deviceName, string deviceId, string productType)
        {
            Directory.CreateDirectory(backupFolder);
            using (SQLiteHelper manifest = new SQLiteHelper(Path.Combine(backupFolder, "Manifest.db")))
            {
                manifest.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS Files (fileID TEXT PRIMARY KEY, domain TEXT, relativePath TEXT, flags INTEGER, file BLOB)");
                foreach (string file in Directory.GetFiles(flatFolder, "*", SearchOption.AllDirectories))
                {
                    string relative = Path.GetRelativePath(flatFolder, file).Replace(Path.DirectorySeparatorChar, '/');
                    string id = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(domain + "-" + relative))).ToLowerInvariant();
                    File.Copy(file, Path.Combine(DirectoryHelper.CreateFolder(backupFolder, id.Substring(0, 2)), id), true);
                    manifest.ExecuteNonQuery("INSERT OR REPLACE INTO Files VALUES (@id, @domain, @path, 1, NULL)",
                        new Dictionary<string, object> { { "@id", id }, { "@domain", domain }, { "@path", relative } });
                }
            }
            WritePlist(Path.Combine(backupFolder, "Info.plist"), new XElement("key", "Device Name"), new XElement("string", deviceName),
                new XElement("key", "Unique Identifier"), new XElement("string", deviceId),
                new XElement("key", "Product Type"), new XElement("string", productType ?? string.Empty),
                new XElement("key", "Last Backup Date"), new XElement("date", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ")));
            WritePlist(Path.Combine(backupFolder, "Manifest.plist"), new XElement("key", "IsEncrypted"), new XElement("false"));
        }

        /// <summary>
        /// The domain's files of an iPhone backup (listed in its Manifest.db, stored under their hashed
        /// id), as relative path → file in the backup folder.
        /// </summary>
        public static List<KeyValuePair<string, string>> IOSBackupFiles(string backupFolder, string domain)
        {
            DataTable files;
            using (SQLiteHelper manifest = new SQLiteHelper(Path.Combine(backupFolder, "Manifest.db")))
            {
                files = manifest.ExecuteDataTable("SELECT fileID, relativePath FROM Files WHERE domain = @domain", new Dictionary<string, object> { { "@domain", domain } });
            }
            return files.Rows.Cast<DataRow>().Select(row => new KeyValuePair<string, string>((string)row["relativePath"],
                Path.Combine(backupFolder, ((string)row["fileID"]).Substring(0, 2), (string)row["fileID"]))).ToList();
        }

        /// <summary>
        /// Copies the domain's files of an iPhone backup into the flat folder under their paths; their count.
        /// </summary>
        public static int ReadIOSBackup(string backupFolder, string domain, string flatFolder)
        {
            List<KeyValuePair<string, string>> files = IOSBackupFiles(backupFolder, domain);
            foreach (KeyValuePair<string, string> file in files)
            {
                string target = Path.Combine(flatFolder, file.Key.Replace('/', Path.DirectorySeparatorChar));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file.Value, target, true);
            }
            return files.Count;
        }

        /// <summary>
        /// Puts the backup (an iPhone backup folder, or an Android app-data folder) in the backup list
        /// and makes it the selected one; an iPhone backup's name and model are its Info.plist's.
        /// </summary>
        public static BackupFileInfo AddToBackupList(string path, string source, string deviceName = null, string model = null)
        {
            BackupFileInfo backup = SocialAppsHelper.ExistBackup(path) ? SocialAppsHelper.GetBackupInfo(path, DirectoryHelper.AppProductName, null, false) : new BackupFileInfo
            {
                Path = path,
                Uuid = path,
                Name = deviceName,
                Model = model,
                Date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                Size = DiskHelper.GetFolderSize(path),
                Owner = DirectoryHelper.AppProductName,
                SocialAppName = SocialAppsHelper.GetAppName(),
                SocialAppVersion = string.Empty
            };
            backup.BackupSource = source;
            ObjSerializer.AddorReplaceItem(backup, SocialAppsHelper.BackupListJSON, x => x.Path.Equals(path, StringComparison.CurrentCultureIgnoreCase));
            SocialAppsHelper.CurrentSelectedBackup = backup;
            return backup;
        }

        /// <summary>
        /// Puts the app data of the backup into the (emptied) folder in the layout of the target
        /// platform, converted when the backup is of the other one; NoData when it holds none.
        /// </summary>
        public static int PrepareBackup(BackupFileInfo backup, string domain, string folder, bool toIOS, Func<int, int, bool> progress)
        {
            DiskHelper.DeleteDirectory(folder);
            string appData = backup.IsIOSBackup == toIOS ? folder : folder + "_source";
            if (backup.IsIOSBackup)
            {
                ReadIOSBackup(backup.Path, domain, appData);
            }
            else
            {
                DiskHelper.CopyDirectory(backup.Path, appData);
            }
            int code = 0;
            if (appData != folder)
            {
                code = Directory.Exists(appData) ? new AppDataConverter().Convert(appData, backup.IsIOSBackup, folder, progress) : 0;
                DiskHelper.DeleteDirectory(appData);
            }
            return code != 0 ? code : Directory.Exists(folder) && Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Length > 0 ? 0 : (int)EnumErrorType.NoData;
        }

        private static void WritePlist(string path, params XElement[] pairs)
        {
            new XDocument(new XElement("plist", new XAttribute("version", "1.0"), new XElement("dict", pairs.Cast<object>().ToArray()))).Save(path);
        }
    }
}
