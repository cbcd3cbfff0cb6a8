/*
 * Helpers for serialization, Base64 and AES, plus a key–value store the rest of the library reads
 * and writes by name. The backend is chosen on every call. If the AppContext setting names a
 * folder, each value is a file and each sub key a folder. Otherwise the values live in the current
 * user's registry. Both backends share the path that KeyNames builds from ProductInfo. The same
 * ProductInfo seeds the AES key, so InitProductInfo must run before anything is stored.
 */
using CommonRegister.Helpers;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Management;
using System.Security.Cryptography;
using System.Text;

namespace CommonRegister.HelpersInternal
{
    /// <summary>
    /// JSON, Base64 and encryption helpers, and the library's store: values under
    /// HKCU\Software\&lt;Brand&gt;\&lt;Product&gt;\Register (a sub key per licence), or, when the setting
    /// CommonRegister.StoreFolder names a folder, files of the same layout under it.
    /// </summary>
    static class ConvertHelper
    {
        /// <summary>
        /// Caches the machine id for the life of the process, including the machine-name fallback,
        /// so WMI is queried at most once.
        /// </summary>
        private static string computerUUID;

        private static string StoreFolder
        {
            // Read afresh on every call; null selects the registry.
            get { return AppContext.GetData("CommonRegister.StoreFolder") as string; }
        }

        private static string[] KeyNames(string subKey)
        {
            var info = ResourceDictionaryHelper.ProductInfo;
            // Empty parts are dropped. For example, Brand "X", an empty Product and an empty
            // subKey give Software\X\Register.
            return new[] { "Software", info.Brand, info.Product, "Register", subKey }.Where(n => !string.IsNullOrEmpty(n)).ToArray();
        }

        private static string KeyFolder(string subKey)
        {
            // Each part is escaped so characters not allowed in file names become %XX (for example
            // "a/b" becomes "a%2Fb"). The parts are then joined under StoreFolder.
            return Path.Combine(new[] { StoreFolder }.Concat(KeyNames(subKey).Select(Uri.EscapeDataString)).ToArray());
        }

        public static T DeserializeObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static string ToBase64String(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// A missing value gives an empty string, never null, in both backends.
        /// </summary>
        public static string GetRegistryData(string name, string subKey)
        {
            if (StoreFolder != null)
            {
                string file = Path.Combine(KeyFolder(subKey), Uri.EscapeDataString(name));
                return File.Exists(file) ? File.ReadAllText(file) : string.Empty;
            }
            using (var key = Registry.CurrentUser.OpenSubKey(string.Join("\\", KeyNames(subKey))))
            {
                return key?.GetValue(name)?.ToString() ?? string.Empty;
            }
        }

        /// <summary>
        /// Writes into the top Register key, with no sub key.
        /// </summary>
        public static void SetRegistryData(string name, string value)
        {
            SetRegistryData(name, value, string.Empty);
        }

        public static void SetRegistryData(string name, object value, string subKey)
        {
            if (StoreFolder != null)
            {
                Directory.CreateDirectory(KeyFolder(subKey));
                // The value is stored as its ToString text, so a read always returns a string,
                // whatever type was written.
                File.WriteAllText(Path.Combine(KeyFolder(subKey), Uri.EscapeDataString(name)), value.ToString());
                return;
            }
            using (var key = Registry.CurrentUser.CreateSubKey(string.Join("\\", KeyNames(subKey))))
            {
                key.SetValue(name, value.ToString());
            }
        }

        /// <summary>
        /// Deletes the value <paramref name="name"/>, or with isKey the whole sub key of that name.
        /// </summary>
        public static void DeleteRegistryData(string name, bool isKey = false)
        {
            if (StoreFolder != null)
            {
                // With isKey the name is a sub key, which is a folder. Otherwise it is a value
                // file in the top folder. The directory check comes first, so a folder of that
                // name is removed whole.
                string path = isKey ? KeyFolder(name) : Path.Combine(KeyFolder(string.Empty), Uri.EscapeDataString(name));
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
                else if (File.Exists(path))
                {
                    File.Delete(path);
                }
                return;
            }
            if (isKey)
            {
                // Passing false means a missing key or value is ignored rather than thrown.
                Registry.CurrentUser.DeleteSubKeyTree(string.Join("\\", KeyNames(name)), false);
                return;
            }
            using (var key = Registry.CurrentUser.OpenSubKey(string.Join("\\", KeyNames(string.Empty)), true))
            {
                key?.DeleteValue(name, false);
            }
        }

        /// <summary>
        /// The device ids recorded under a sub key (the value names).
        /// </summary>
        public static string[] GetRegistryDevices(string subKey)
        {
            if (StoreFolder != null)
            {
                // File names are unescaped back to the value names they were written under.
                return Directory.Exists(KeyFolder(subKey)) ? Directory.GetFiles(KeyFolder(subKey)).Select(f => Uri.UnescapeDataString(Path.GetFileName(f))).ToArray() : new string[0];
            }
            using (var key = Registry.CurrentUser.OpenSubKey(string.Join("\\", KeyNames(subKey))))
            {
                return key?.GetValueNames() ?? new string[0];
            }
        }

        private static Aes CreateAes()
        {
            var aes = Aes.Create();
            var info = ResourceDictionaryHelper.ProductInfo;
            // SHA-256 yields 32 bytes, so this is AES-256 keyed on brand and product. Aes.Create
            // gives a fresh random IV each time.
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes($"CommonRegister|{info.Brand}|{info.Product}"));
            return aes;
        }

        public static string EncryptObject(object obj)
        {
            using (var aes = CreateAes())
            {
                byte[] plain = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(obj));
                // Output is the 16-byte IV followed by the CBC ciphertext (PKCS7 padding by
                // default), all in Base64.
                return Convert.ToBase64String(aes.IV.Concat(aes.EncryptCbc(plain, aes.IV)).ToArray());
            }
        }

        /// <summary>
        /// Gives the text back unchanged when it is not something EncryptObject wrote.
        /// </summary>
        public static string Decrypt(string data)
        {
            try
            {
                byte[] bytes = Convert.FromBase64String(data);
                using (var aes = CreateAes())
                {
                    // Splits the first 16 bytes off as the IV, matching EncryptObject's layout.
                    return Encoding.UTF8.GetString(aes.DecryptCbc(bytes.Skip(16).ToArray(), bytes.Take(16).ToArray()));
                }
            }
            catch (Exception)
            {
                // Any failure, such as text that is not Base64, too short, bad padding or a
                // different key, returns the input. Plain stored JSON therefore still reaches
                // DecrypteObject.
                return data;
            }
        }

        public static T DecrypteObject<T>(string data)
        {
            return JsonConvert.DeserializeObject<T>(Decrypt(data));
        }

        /// <summary>
        /// The board's UUID (WMI); the machine name where WMI is missing.
        /// </summary>
        public static string GetComputerUUID()
        {
            if (computerUUID == null)
            {
                try
                {
                    using (var searcher = new ManagementObjectSearcher("SELECT UUID FROM Win32_ComputerSystemProduct"))
                    {
                        // Takes the UUID of the first product row WMI returns; a missing row or
                        // property leaves it null.
                        computerUUID = searcher.Get().Cast<ManagementObject>().Select(m => m["UUID"]?.ToString()).FirstOrDefault();
                    }
                }
                catch (Exception)
                {
                }
                // A WMI failure or an empty result falls back to the machine name.
                computerUUID = computerUUID ?? Environment.MachineName;
            }
            return computerUUID;
        }
    }
}
