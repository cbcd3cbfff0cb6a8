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

        /// <summary>
        /// Free bytes on the drive that holds the folder; 0 when it cannot be read.
        /// </summary>
        public static long GetSpecifyDirectoryFreeSpace(string directory)
        {
            try
            {
                return new DriveInfo(Path.GetPathRoot(Path.GetFullPath(directory))).AvailableFreeSpace;
            }
            catch (Exception)
            {
                return 0;
            }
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

        public static string Combined(string path1, string path2)
        {
            return Path.Combine(path1, path2);
        }

        /// <summary>
        /// Creates the folder when missing and returns its path.
        /// </summary>
        public static string CreateFolder(string path)
        {
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Copies every file and sub-folder of the source folder into the target folder.
        /// </summary>
        public static void CopyDirectory(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (string dir in Directory.GetDirectories(source, "*", SearchOption.AllDirectories))
            {
                Directory.CreateDirectory(Path.Combine(target, Path.GetRelativePath(source, dir)));
            }
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                File.Copy(file, Path.Combine(target, Path.GetRelativePath(source, file)), true);
            }
        }

        public static void DeleteFile(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// The path itself when no file holds it, else the first free "name (n).ext" counting from index + 1.
        /// </summary>
        public static string GenerateLoadFileName(string path, int index)
        {
            string result = path;
            while (File.Exists(result))
            {
                index++;
                result = Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path) + " (" + index + ")" + Path.GetExtension(path));
            }
            return result;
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
