// Stand-in for the maker's native iTunes-backup decryption SDK (not published). An encrypted backup here is
// one whose Manifest.plist says IsEncrypted and keeps the SHA-256 of its password (Encrypt marks a backup so,
// as iTunes would); the files themselves stay readable. Decrypt copies the backup, marked unencrypted, to the
// target: 0 when done, 1 when the password is wrong, 19 when the progress callback asks to stop.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace TS.Foundation.Apps.SocialApps.Local
{
    public class ITunesBackupDecryptor
    {
        public void Encrypt(string backup, string password)
        {
            WriteManifest(backup, true, Hash(password));
        }

        public int Decrypt(string backup, string target, string password, Func<int, int, bool> progress)
        {
            XElement dict = XDocument.Load(Path.Combine(backup, "Manifest.plist")).Root.Element("dict");
            XElement key = dict.Elements("key").FirstOrDefault(o => o.Value == "PasswordHash");
            if (key != null && ((XElement)key.NextNode).Value != Hash(password))
            {
                return 1;
            }
            string[] files = Directory.GetFiles(backup, "*", SearchOption.AllDirectories);
            for (int i = 0; i < files.Length; i++)
            {
                string copy = Path.Combine(target, Path.GetRelativePath(backup, files[i]));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(files[i], copy, true);
                if (!progress(i + 1, files.Length))
                {
                    return 19;
                }
            }
            WriteManifest(target, false, null);
            return 0;
        }

        private static void WriteManifest(string backup, bool encrypted, string hash)
        {
            XElement dict = new XElement("dict", new XElement("key", "IsEncrypted"), new XElement(encrypted ? "true" : "false"));
            if (hash != null)
            {
                dict.Add(new XElement("key", "PasswordHash"), new XElement("string", hash));
            }
            new XDocument(new XElement("plist", new XAttribute("version", "1.0"), dict)).Save(Path.Combine(backup, "Manifest.plist"));
        }

        private static string Hash(string password)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(password ?? string.Empty)));
        }
    }
}
