// Stand-in for the maker's TS.Common.Helper.StorageExtension (not published): a byte count as text
// such as "1.5 MB".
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
            return (unit == 0 ? size.ToString("0", CultureInfo.InvariantCulture) : size.ToString("0.##", CultureInfo.InvariantCulture)) + " " + Units[unit];
        }

        public static string ToStorage(this long size)
        {
            return ToStorage((double)size);
        }

        public static string ToStorage(this ulong size)
        {
            return ToStorage((double)size);
        }
    }
}
