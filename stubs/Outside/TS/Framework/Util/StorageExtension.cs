// Stand-in for the maker's storage-size extension as TS.Framework.Util offers it (not published):
// hands on to TS.Common.Helper.StorageExtension.
namespace TS.Framework.Util
{
    public static class StorageExtension
    {
        public static string ToStorage(this double size)
        {
            return TS.Common.Helper.StorageExtension.ToStorage(size);
        }

        public static string ToStorage(this long size)
        {
            return TS.Common.Helper.StorageExtension.ToStorage(size);
        }
    }
}
