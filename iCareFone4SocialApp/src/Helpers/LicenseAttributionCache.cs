/*
 * Keeps the last purchase source string in the current user's registry, in the 32-bit view, under
 * a key built from the product brand and name. SaveLastBuySource creates the key if needed and
 * writes the value, GetLastBuySource reads it back, and ClearLastBuySource deletes it. Each method
 * logs and swallows its exceptions. An empty or missing value is represented by the literal string
 * "Null".
 */
using CommonRegister.Helpers;
using Microsoft.Win32;
using System;
using TS.Common.Helper;

namespace iCareFone4SocialApp.Helpers
{
    public static class LicenseAttributionCache
    {
        private const string LastBuySourceName = "LastBuySource";

        /// <summary>
        /// Rebuilt on every access from the product info, so all three methods use the same path as
        /// long as brand and product stay the same.
        /// </summary>
        private static string RegistryPath =>
            $@"Software\{ResourceDictionaryHelper.ProductInfo.Brand}\PersistentAnalytics\{ResourceDictionaryHelper.ProductInfo.Product}";

        internal static void SaveLastBuySource(string source)
        {
            try
            {
                // Registry32 selects the 32-bit view, so 32-bit and 64-bit processes use the same
                // key on 64-bit Windows.
                using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32))
                using (var subKey = baseKey.CreateSubKey(RegistryPath))
                {
                    // Null or whitespace is stored as "Null", so a reader cannot tell a stored
                    // "Null" from a missing value.
                    subKey?.SetValue(LastBuySourceName,
                        string.IsNullOrWhiteSpace(source) ? "Null" : source,
                        RegistryValueKind.String);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteExceptionLog("Save license attribution failed", ex);
            }
        }

        internal static string GetLastBuySource()
        {
            try
            {
                using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32))
                using (var subKey = baseKey.OpenSubKey(RegistryPath))
                {
                    var value = subKey?.GetValue(LastBuySourceName) as string;
                    // A missing key, a missing value, a non-string value or whitespace all come
                    // back as "Null", as does any read error.
                    return string.IsNullOrWhiteSpace(value) ? "Null" : value;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteExceptionLog("Read license attribution failed", ex);
                return "Null";
            }
        }

        internal static void ClearLastBuySource()
        {
            try
            {
                using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32))
                using (var subKey = baseKey.OpenSubKey(RegistryPath, true))
                {
                    // A missing key leaves subKey null and nothing happens; passing false makes a
                    // missing value no error.
                    subKey?.DeleteValue(LastBuySourceName, false);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteExceptionLog("Clear license attribution failed", ex);
            }
        }
    }
}
