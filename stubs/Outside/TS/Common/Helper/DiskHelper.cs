// Stand-in for the maker's TS.Common.Helper.DiskHelper (not published): free space through
// System.IO.DriveInfo.
using System.IO;
using System.Linq;

namespace TS.Common.Helper
{
    public static class DiskHelper
    {
        /// <summary>
        /// Root folder of the ready drive with the most free space.
        /// </summary>
        public static string GetHardDiskLargestFreeSpace()
        {
            return DriveInfo.GetDrives().Where(d => d.IsReady).OrderByDescending(d => d.AvailableFreeSpace).First().RootDirectory.FullName;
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
            catch (System.Exception)
            {
                return 0;
            }
        }
    }
}
