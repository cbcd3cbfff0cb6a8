/*
 * Resolves and creates the program's folders: the iTunes backup folder, per-user and
 * install-relative folders, and working folders on the drive with the most free space. Every
 * folder property goes through CreateFolder, so reading a property also creates the folder. The
 * working drive is remembered in the registry under LocalMachine. LargestDiskFolder reads it on
 * each access and calls ChangeLargestDisk when the stored drive is blank or gone, while
 * CheckLargestDiskSize switches drive when the remembered one is too small. GetTempFolder prefers
 * a run's own backup folders over the working Temp folder.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using ICareFone.ViewModel.IViewDataModels;
using TS.Common.Helper;
using TS.Foundation.Helper;

namespace ICareFone.ViewModel.Helpers
{
    public class DirectoryHelper
    {
        /// <summary>
        /// 获取或设置是否是MicrosoftITunes
        /// </summary>
        public static bool IsMicrosoftITunes
        {
            // Selects which of the two locations ITunesBackupPath returns; false unless set.
            get; set;
        }

        #region 静态初始化文件夹

        public static string CompanyName { get; set; } = "Peldabex";
        public static string AppProductName { get; set; } = "TS_iCarefone"; 
        /// <summary>The program's former product name; its backup list is taken over (SocialAppsHelper.OldBackupListJSON).</summary>
        public static string OldAppProductName { get; set; }
        public static readonly string EnvironmentAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        public static readonly string StartupPath = AppDomain.CurrentDomain.BaseDirectory;

        private static string _largestDisk = string.Empty;
        /// <summary>
        /// Built once during type initialization from the default CompanyName and AppProductName.
        /// Later assignments to those properties do not change this key, though they do change the
        /// folder names built from AppProductName.
        /// </summary>
        private static readonly string _largestDiskRegistry = @"SoftWare\" + CompanyName + @"\" + AppProductName;
        #endregion
        /// <summary>
        /// 创建指定的目录
        /// </summary>
        /// <param name="folders"></param>
        /// <returns></returns>
        public static string CreateFolder(params string[] folders)
        {
            // Returns the combined path whether or not it existed; a blank combination is returned
            // without creating anything.
            string path = Path.Combine(folders);
            if (!string.IsNullOrEmpty(path) && !Directory.Exists(path))
            {
                DiskHelper.CreateDirectory(path, FileAttributes.Normal);
            }
            return path;
        }

        public static void DeleteCache(string backupfolder)
        {
            try
            {
                // The parent of the given path is deleted, not the path itself. For example,
                // "D:\x\Backup\abc" removes "D:\x\Backup", while a trailing separator, as in
                // "D:\x\Backup\", gives that folder itself.
                var filepath = Path.GetDirectoryName(backupfolder);
                LoggerHelper.Info("Delete the backup folder:" + filepath);
                DiskHelper.DeleteDirectory(filepath);
                // One retry after a second covers a first delete that left the folder in place;
                // every error is swallowed.
                if (Directory.Exists(filepath))
                {
                    Thread.Sleep(1000);
                    LoggerHelper.Info("First Delete Failed. Delete the backup folder again:" + filepath);
                    DiskHelper.DeleteDirectory(filepath);
                }
            }
            catch
            {
            }
        }

        public static string ITunesBackupPath
        {
            get
            {
                if (IsMicrosoftITunes)
                {
                    return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), @"Apple\MobileSync\Backup");
                }
                else
                {
                    // Without the Microsoft iTunes flag, the backup folder is under the roaming
                    // AppData folder; with it, the folder is under the user profile.
                    return Path.Combine(EnvironmentAppDataPath, @"Apple Computer\MobileSync\Backup");
                }
            }
        }

        /// <summary> @"%AppData%\TS_iCarefone"</summary>
        public static string AppDataFolderBase
        {
            get { return CreateFolder(EnvironmentAppDataPath, AppProductName); }
        }
        /// <summary> "%StartupPath%\TS_Android\ADB"</summary>
        public static string ADBFolder
        {
            get { return CreateFolder(StartupPath, "TS_Android", "ADB"); }
        }
        /// <summary>"%StartupPath%\TS_Android "</summary>
        public static string AndroidResourceFolder
        {
            get { return CreateFolder(StartupPath, "TS_Android"); }
        }
        /// <summary>最大磁盘文件夹 "%LargestDiskRoot%\TS_iCarefone"</summary>
        public static string LargestDiskFolder
        {
            get
            {
                // The registry is read on every access and overwrites the cached field.
                _largestDisk = RegistryHelper.GetRegistryData(Registry.LocalMachine, _largestDiskRegistry, "LargestDisk");
                LoggerHelper.Info("Read LargestDisk from Registry:" + _largestDiskRegistry + ",LargestDisk=" + _largestDisk);
                // The stored value must equal one of Directory.GetLogicalDrives' strings exactly,
                // such as "D:\". Anything else, or a blank value, triggers a fresh choice that is
                // saved back.
                if (string.IsNullOrWhiteSpace(_largestDisk) || !Directory.GetLogicalDrives().Contains(_largestDisk))
                {
                    ChangeLargestDisk();
                }
                return CreateFolder(_largestDisk, AppProductName);
            }
        }

        /// <summary>
        /// 改变最大磁盘盘符
        /// </summary>
        private static void ChangeLargestDisk()
        {
            var curlargestDisk = DiskHelper.GetHardDiskLargestFreeSpace(false);
            // Writes the registry only when the chosen drive differs, and logs the change.
            if (_largestDisk != curlargestDisk)
            {
                LoggerHelper.Info("LargestFreeSpace Disk Changed:Before={0},Current={1}", _largestDisk, curlargestDisk);
                _largestDisk = curlargestDisk;
                RegistryHelper.SetRegistryData(Registry.LocalMachine, _largestDiskRegistry, "LargestDisk", _largestDisk);
            }
        }

        /// <summary>
        /// 检查最大磁盘大小是否可以满足目标文件大小
        /// </summary>
        /// <param name="selectedFileSize"></param>
        internal static void CheckLargestDiskSize(long selectedFileSize)
        {
            // Equal free space also counts as too small: 500 bytes free for a 500-byte selection
            // switches drive. The check uses the drive last stored in the field.
            if (DiskHelper.GetHardDiskFreeSpace(_largestDisk) <= selectedFileSize)
            {
                ChangeLargestDisk();
            }
        }

        /// <summary> "%LargestDisk%\TS_iCarefone\Temp"</summary>
        public static string TempFolder
        {
            get { return CreateFolder(LargestDiskFolder, "Temp"); }
        }
        /// <summary> "%LargestDisk%\TS_iCarefone\ITunesFiles"</summary>
        public static string ITunesFilesFolder
        {
            get { return CreateFolder(LargestDiskFolder, "ITunesFiles"); }
        }

        /// <summary>
        /// 获取盘符
        /// </summary>
        /// <param name="path"></param>
        /// <param name="isShowSymbol">是否显示符号true:d:\false:d</param>
        /// <returns></returns>
        public static string GetPathRoot(string path, bool isShowSymbol = true)
        {
            string pathRoot = Path.GetPathRoot(path);
            // Without the symbol, "D:\" becomes "D"; a root that lacks ":\" is returned unchanged.
            if (!isShowSymbol)
                pathRoot = pathRoot.Replace(":\\", "");
            return pathRoot;
        }
        /// <summary>
        /// 获取电脑文件大小
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns></returns>
        public static long GetFileSize(string filePath)
        {
            // Zero is returned for a missing or unreadable file as well as for an empty one, so
            // callers cannot tell these cases apart.
            if (File.Exists(filePath))
            {
                try
                {
                    var fi = new FileInfo(filePath);
                    return fi.Length;
                }
                catch
                {

                }
            }
            return 0;
        }

        /// <summary>
        /// The folder a run writes its backup into: the iOS backup folder, else the Android one,
        /// else the cache folder.
        /// </summary>
        public static string GetTempFolder(IBackupViewData viewData)
        {
            if (viewData != null && !string.IsNullOrEmpty(viewData.IOSBackupfolder))
            {
                return viewData.IOSBackupfolder;
            }
            if (viewData != null && !string.IsNullOrEmpty(viewData.AndroidDecryptfolder))
            {
                return viewData.AndroidDecryptfolder;
            }
            return TempFolder;
        }

        /// <summary>
        /// The drive of GetTempFolder, as GetPathRoot gives it.
        /// </summary>
        public static string GetTempDisk(IBackupViewData viewData, bool isShowSymbol)
        {
            return GetPathRoot(GetTempFolder(viewData), isShowSymbol);
        }

        /// <summary>
        /// Copies a file into the folder under DiskHelper.GetFileName(path, '_') with the suffix added; an existing copy
        /// is replaced only with overwrite. A blank or missing source copies nothing.
        /// </summary>
        public static void CopyFileToFloder(string filePath, string folder, string suffix, bool overwrite)
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return;
            }
            string target = Path.Combine(CreateFolder(folder), DiskHelper.GetFileName(filePath, '_') + suffix);
            // The copy itself always passes overwrite, since the decision was already made here;
            // without overwrite, an existing target is left as it is.
            if (overwrite || !File.Exists(target))
            {
                File.Copy(filePath, target, true);
            }
        }
    }
}
