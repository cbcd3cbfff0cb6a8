// Stand-in for the maker's TS.Common.Helper.RegistryHelper (not published): reads and writes one
// registry value (Windows only).
using Microsoft.Win32;

namespace TS.Common.Helper
{
    public static class RegistryHelper
    {
        public static string GetRegistryData(RegistryKey root, string path, string name)
        {
            using (RegistryKey key = root.OpenSubKey(path))
            {
                return key == null ? string.Empty : (key.GetValue(name) ?? string.Empty).ToString();
            }
        }

        public static void SetRegistryData(RegistryKey root, string path, string name, string value)
        {
            using (RegistryKey key = root.CreateSubKey(path))
            {
                key.SetValue(name, value);
            }
        }
    }
}
