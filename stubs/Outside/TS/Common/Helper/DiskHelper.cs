// Stand-in for the maker's TS.Common.Helper.DiskHelper (not published): folder and drive helpers
// over System.IO.
using System;
using System.IO;
using System.Linq;

namespace TS.Common.Helper
{
    public static class DiskHelper
    {
        public static void CreateDirectory(string path, FileAttributes attributes)
        {
            Directory.CreateDirectory(path);
            File.SetAttributes(path, FileAttributes.Directory | attributes);
        }

        public static void DeleteDirectory(string path)
        {
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }

        public static string Combined(string folder, string name)
        {
            return Path.Combine(folder, name);
        }

        /// <summary>
        /// The path itself when no file stands there, else the first free "name (n).ext" from n = start + 1.
        /// </summary>
        public static string GenerateLoadFileName(string path, int start)
        {
            string result = path;
            for (int n = start + 1; File.Exists(result); n++)
            {
                result = Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path) + " (" + n + ")" + Path.GetExtension(path));
            }
            return result;
        }

        public static void DeleteFile(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Total size in bytes of the files under the folder, 0 when it is missing.
        /// </summary>
        public static long GetFolderSize(string path)
        {
            if (!Directory.Exists(path))
            {
                return 0;
            }
            return new DirectoryInfo(path).EnumerateFiles("*", SearchOption.AllDirectories).Sum(f => f.Length);
        }

        public static long GetHardDiskFreeSpace(string drive)
        {
            return string.IsNullOrEmpty(drive) ? 0 : new DriveInfo(drive).AvailableFreeSpace;
        }

        /// <summary>
        /// Root of the ready fixed drive with the most free space.
        /// </summary>
        public static string GetHardDiskLargestFreeSpace(bool includeRemovable = false)
        {
            DriveInfo drive = DriveInfo.GetDrives()
                .Where(d => d.IsReady && (d.DriveType == DriveType.Fixed || (includeRemovable && d.DriveType == DriveType.Removable)))
                .OrderByDescending(d => d.AvailableFreeSpace)
                .FirstOrDefault();
            return drive == null ? Path.GetPathRoot(Environment.CurrentDirectory) : drive.RootDirectory.FullName;
        }

        /// <summary>
        /// The file name of a path written with / or \ separators, with the characters a file name
        /// cannot hold replaced by replacement.
        /// </summary>
        public static string GetFileName(string path, char replacement)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            string name = path.Substring(path.LastIndexOfAny(new[] { '/', '\\' }) + 1);
            foreach (char c in new[] { ':', '*', '?', '"', '<', '>', '|' })
            {
                name = name.Replace(c, replacement);
            }
            return name;
        }
    }
}
