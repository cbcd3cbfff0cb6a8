// Stand-in for the maker's storage-size extension (not published): a byte count as "1.5 MB".
namespace TS.Framework.Util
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
            return string.Format("{0:0.##} {1}", size, Units[unit]);
        }

        public static string ToStorage(this long size)
        {
            return ((double)size).ToStorage();
        }
    }
}
