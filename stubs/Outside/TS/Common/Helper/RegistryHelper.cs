// Stand-in for the maker's TS.Common.Helper.RegistryHelper (not published): keeps the values written
// to it by root key, path and name, and answers reads from them (empty when never written).
using System.Collections.Generic;
using Microsoft.Win32;

namespace TS.Common.Helper
{
    public static class RegistryHelper
    {
        private static readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public static string GetRegistryData(RegistryKey root, string path, string name)
        {
            lock (_values)
            {
                string value;
                return _values.TryGetValue(Key(root, path, name), out value) ? value : string.Empty;
            }
        }

        public static void SetRegistryData(RegistryKey root, string path, string name, string value)
        {
            lock (_values)
            {
                _values[Key(root, path, name)] = value;
            }
        }

        private static string Key(RegistryKey root, string path, string name)
        {
            return (root == null ? string.Empty : root.Name) + "\\" + path + "\\" + name;
        }
    }
}
