// Stand-in for the maker's native Android WhatsApp backup SDK (not published): the app on a phone backs its chat
// database up, encrypted with the account's 64-digit backup key, into its data (the AppDataBackup stand-in, as
// "Databases/msgstore.db.crypt15"); Decrypt opens such a backup copied to this computer with a key (AES-256-GCM with
// the key's 32 bytes; nonce and tag before the data) and answers -7 when the key does not open it.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace TS.Foundation.Apps.SocialApps.Local.WhatsApp
{
    public class WhatsAppBackupCrypt
    {
        public const int NotDecrypted = -7;

        /// <summary>The app on the phone backs the chat database up with the key; the backup's path in the app's data.</summary>
        public string CreateBackup(string deviceId, string appId, byte[] database, string key64)
        {
            byte[] nonce = RandomNumberGenerator.GetBytes(12), tag = new byte[16], cipher = new byte[database.Length];
            using (AesGcm aes = new AesGcm(Convert.FromHexString(key64), 16))
            {
                aes.Encrypt(nonce, database, cipher, tag);
            }
            string path = "Databases/msgstore.db.crypt15";
            new AppDataBackup().WriteAppFile(deviceId, appId, path, nonce.Concat(tag).Concat(cipher).ToArray());
            return path;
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
            catch (Exception ex) when (ex is CryptographicException || ex is FormatException || ex is ArgumentException || ex is IOException)
            {
                return NotDecrypted;
            }
        }
    }
}
