using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ICareFone.ViewModel.Enums;
using TS.Common.Helper;
using TS.Foundation;
using TS.Foundation.Data.Backup;
using TS.Foundation.Helper;

namespace ICareFone.ViewModel.Helpers
{
    /// <summary>
    /// The app, function and transfer the user chose, the selected backup, and the backup list.
    /// </summary>
    public static class SocialAppsHelper
    {
        private const string BackupListFileName = "BackupList.json";

        public static RestoreAppType CurrentAppType { get; set; } = RestoreAppType.WhatsApp;

        public static FunctionTypes CurrentFunType { get; set; }

        public static TransferType CurrentTransferType { get; set; }

        public static BackupAnalysisType CurrentAnalysisType { get; set; } = BackupAnalysisType.Message;

        public static BackupFileInfo CurrentSelectedBackup { get; set; }

        /// <summary>
        /// Set while a backup is opened for viewing rather than restoring.
        /// </summary>
        public static bool IsAnalysis { get; set; }

        public static bool IsBackupingGoogle { get; set; }

        public static bool IsWhatsApp
        {
            get { return CurrentAppType == RestoreAppType.WhatsApp; }
        }

        public static bool IsWhatsAppBusiness
        {
            get { return CurrentAppType == RestoreAppType.WhatsAppBusiness; }
        }

        public static bool IsGBWhatsApp
        {
            get { return CurrentAppType == RestoreAppType.GBWhatsApp || CurrentAppType == RestoreAppType.GBAndroidWABA; }
        }

        public static bool IsLine
        {
            get { return CurrentAppType == RestoreAppType.LINE; }
        }

        /// <summary>
        /// Apps whose data moves between Android and iOS phones.
        /// </summary>
        public static bool IsSupportAndroid
        {
            get { return IsWhatsApp || IsWhatsAppBusiness; }
        }

        public static bool IsGoogleBackup
        {
            get { return CurrentSelectedBackup != null && CurrentSelectedBackup.BackupSource != null && CurrentSelectedBackup.BackupSource.IndexOf("Google", StringComparison.OrdinalIgnoreCase) >= 0; }
        }

        public static bool IsCurrentTransferMerge
        {
            get { return CurrentTransferType.ToString().EndsWith("Merge", StringComparison.Ordinal); }
        }

        /// <summary>
        /// The app's name, also the flag that picks its texts.
        /// </summary>
        public static string GetAppName()
        {
            if (IsWhatsAppBusiness)
            {
                return "WhatsAppBusiness";
            }
            if (IsGBWhatsApp)
            {
                return "GBWhatsApp";
            }
            if (IsLine)
            {
                return "LINE";
            }
            return CurrentAppType.ToString();
        }

        /// <summary>
        /// The app's flag in the analytics labels: the name plus the function.
        /// </summary>
        public static string GetAppFlag()
        {
            return GetAppName() + "_" + CurrentFunType;
        }

        public static EnumCoreFuncNameType GetAppCoreFuncName()
        {
            EnumCoreFuncNameType name;
            return Enum.TryParse(GetAppName(), out name) ? name : EnumCoreFuncNameType.Unknown;
        }

        /// <summary>
        /// The backup list of this program: %AppData%\&lt;product&gt;\BackupList.json.
        /// </summary>
        public static string BackupListJSON
        {
            get { return Path.Combine(DirectoryHelper.AppDataFolderBase, BackupListFileName); }
        }

        /// <summary>
        /// The backup list the program's former name left behind, or null when it had none.
        /// </summary>
        public static string OldBackupListJSON
        {
            get { return string.IsNullOrEmpty(DirectoryHelper.OldAppProductName) ? null : Path.Combine(DirectoryHelper.EnvironmentAppDataPath, DirectoryHelper.OldAppProductName, BackupListFileName); }
        }

        /// <summary>
        /// Whether the folder holds an iOS backup (its Manifest).
        /// </summary>
        public static bool ExistBackup(string folder)
        {
            return !string.IsNullOrEmpty(folder) && Directory.Exists(folder)
                && (File.Exists(Path.Combine(folder, "Manifest.plist")) || File.Exists(Path.Combine(folder, "Manifest.db")));
        }

        /// <summary>
        /// Reads a backup folder into a list entry (device name, model, date, size, encryption from
        /// Info.plist and Manifest.plist); null when the folder holds no backup. The entry is also
        /// handed to updated.
        /// </summary>
        public static BackupFileInfo GetBackupInfo(string folder, string sourceType, Action<BackupFileInfo> updated, bool isImport)
        {
            if (!ExistBackup(folder))
            {
                LoggerHelper.Info("No backup in {0} (import={1})", folder, isImport);
                return null;
            }
            Dictionary<string, string> info = ReadPlist(Path.Combine(folder, "Info.plist"));
            Dictionary<string, string> manifest = ReadPlist(Path.Combine(folder, "Manifest.plist"));
            DateTime date;
            BackupFileInfo backup = new BackupFileInfo
            {
                Path = folder,
                Uuid = info.ContainsKey("Unique Identifier") ? info["Unique Identifier"] : Path.GetFileName(folder.TrimEnd(Path.DirectorySeparatorChar)),
                Name = info.ContainsKey("Device Name") ? info["Device Name"] : Path.GetFileName(folder.TrimEnd(Path.DirectorySeparatorChar)),
                Model = info.ContainsKey("Product Type") ? info["Product Type"] : string.Empty,
                Date = (info.ContainsKey("Last Backup Date") && DateTime.TryParse(info["Last Backup Date"], out date) ? date : Directory.GetLastWriteTime(folder)).ToString("yyyy-MM-dd HH:mm:ss"),
                Size = DiskHelper.GetFolderSize(folder),
                IsIOSBackup = true,
                IsEncrypted = manifest.ContainsKey("IsEncrypted") && manifest["IsEncrypted"] == "true",
                Owner = sourceType,
                BackupSource = sourceType,
                SocialAppName = GetAppName(),
                SocialAppVersion = string.Empty
            };
            updated?.Invoke(backup);
            return backup;
        }

        /// <summary>
        /// Deletes the run cache (DirectoryHelper.TempFolder) with the folder itself, at start and exit.
        /// </summary>
        public static void DeleteCacheFolders()
        {
            DeleteCacheFolders(true);
        }

        /// <summary>
        /// Deletes what the runs left in the cache folder; the folder itself only with deleteFolder.
        /// </summary>
        public static void DeleteCacheFolders(bool deleteFolder)
        {
            try
            {
                string temp = DirectoryHelper.TempFolder;
                if (deleteFolder)
                {
                    DiskHelper.DeleteDirectory(temp);
                    return;
                }
                foreach (string folder in Directory.GetDirectories(temp))
                {
                    DiskHelper.DeleteDirectory(folder);
                }
                foreach (string file in Directory.GetFiles(temp))
                {
                    File.Delete(file);
                }
            }
            catch (Exception ex)
            {
                LoggerHelper.Error("DeleteCacheFolders", ex);
            }
        }

        /// <summary>
        /// The top-level key/value pairs of an XML property list; true/false values as "true"/"false".
        /// </summary>
        private static Dictionary<string, string> ReadPlist(string path)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            if (!File.Exists(path))
            {
                return values;
            }
            try
            {
                XElement dict = XDocument.Load(path).Root.Element("dict");
                foreach (XElement key in dict.Elements("key"))
                {
                    XElement value = key.ElementsAfterSelf().FirstOrDefault();
                    if (value != null)
                    {
                        values[key.Value] = value.Name == "true" || value.Name == "false" ? value.Name.LocalName : value.Value;
                    }
                }
            }
            catch (Exception ex)
            {
                // Binary property lists are not read; the entry keeps the folder's own name and date.
                LoggerHelper.Error("ReadPlist " + path, ex);
            }
            return values;
        }
    }
}
