// Stand-in for the maker's native Android WhatsApp backup SDK (not published): keeps the encrypted chat backups
// that the chat apps leave in each phone's shared storage (serial number → path → bytes and time), copies one
// to this computer and decrypts it with the account's 64-digit backup key (AES-256-GCM with the key's 32 bytes;
// nonce and tag before the data). Answers 20 when the phone is not connected (no serial number), 19 when the
// progress callback asks to stop, and -7 when the key does not open the backup.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace TS.Foundation.Apps.SocialApps.Local.WhatsApp
{
    public class WhatsAppBackupCrypt
    {
        public const int NotDecrypted = -7;

        private static readonly Dictionary<string, Dictionary<string, Tuple<byte[], DateTime>>> _storage = new Dictionary<string, Dictionary<string, Tuple<byte[], DateTime>>>();

        /// <summary>The app on the phone backs its chat database up into "{appFolder}/Databases", encrypted with the key.</summary>
        public string CreateBackup(string serial, string appFolder, byte[] database, string key64)
        {
            string path = appFolder + "/Databases/msgstore.db.crypt15";
            byte[] nonce = RandomNumberGenerator.GetBytes(12), tag = new byte[16], cipher = new byte[database.Length];
            using (AesGcm aes = new AesGcm(Convert.FromHexString(key64), 16))
            {
                aes.Encrypt(nonce, database, cipher, tag);
                byte[] data = nonce.Concat(tag).Concat(cipher).ToArray();
                lock (_storage)
                {
                    if (!_storage.TryGetValue(serial, out var files))
                    {
                        _storage[serial] = files = new Dictionary<string, Tuple<byte[], DateTime>>();
                    }
                    files[path] = Tuple.Create(data, DateTime.UtcNow);
                }
            }
            return path;
        }

        /// <summary>The backups under the folder whose name ends with the extension given (path, size, time in UTC).</summary>
        public List<Tuple<string, long, DateTime>> GetBackupFiles(string serial, string folder, string extension)
        {
            lock (_storage)
            {
                return !_storage.TryGetValue(serial, out var files) ? new List<Tuple<string, long, DateTime>>()
                    : files.Where(o => o.Key.StartsWith(folder + "/") && Path.GetExtension(o.Key).StartsWith(extension))
                        .Select(o => Tuple.Create(o.Key, (long)o.Value.Item1.Length, o.Value.Item2)).ToList();
            }
        }

        public int PullBackup(string serial, string path, string localFile, Func<int, int, bool> progress)
        {
            if (string.IsNullOrEmpty(serial))
            {
                return 20;
            }
            Tuple<byte[], DateTime> file = null;
            lock (_storage)
            {
                _storage.TryGetValue(serial, out var files);
                files?.TryGetValue(path ?? "", out file);
            }
            if (file == null)
            {
                return 100012;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(localFile));
            File.WriteAllBytes(localFile, file.Item1);
            return progress(1, 1) ? 0 : 19;
        }

        public int Decrypt(string cryptFile, string key64, string databaseFile)
        {
            try
            {
                byte[] data = File.ReadAllBytes(cryptFile);
                using (AesGcm aes = new AesGcm(Convert.FromHexString(key64), 16))
                {
                    byte[] plain = new byte[data.Length - 28];
                    aes.Decrypt(data.AsSpan(0, 12), data.AsSpan(28), data.AsSpan(12, 16), plain);
                    Directory.CreateDirectory(Path.GetDirectoryName(databaseFile));
                    File.WriteAllBytes(databaseFile, plain);
                }
                return 0;
            }
            catch (Exception ex) when (ex is CryptographicException || ex is FormatException || ex is ArgumentException)
            {
                return NotDecrypted;
            }
        }
    }
}
