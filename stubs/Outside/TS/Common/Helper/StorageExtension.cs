// Stand-in for the maker's TS.Common.Helper.StorageExtension (not published): a byte count as a
// readable size ("512 B", "1.5 KB", "2.25 GB"; 1024 to a step).
using System.Globalization;

namespace TS.Common.Helper
{
    public static class StorageExtension
    {
        private static readonly string[] Units = { "B", "KB", "MB", "GB", "TB" };

        public static string ToStorage(this double size)
        {
            int unit = 0;
            while (size >= 1024 && unit < Units.Length - 1)
            {
                size /= 1024;
                unit++;
            }
            return size.ToString("0.##", CultureInfo.InvariantCulture) + " " + Units[unit];
        }

        public static string ToStorage(this long size)
        {
            return ((double)size).ToStorage();
        }

        public static string ToStorage(this ulong size)
        {
            return ((double)size).ToStorage();
        }
    }
}
