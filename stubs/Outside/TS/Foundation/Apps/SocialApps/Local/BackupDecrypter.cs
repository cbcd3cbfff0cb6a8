// Stand-in for the maker's native iTunes-backup decryption SDK (not published): it cannot break a real
// backup's encryption, so it keeps its own password per backup folder or device id (SetPassword). Decrypt
// copies a backup folder whose password matches into the output folder; RemoveBackupPassword drops a
// device's backup password. Both answer 1 for a wrong password and 19 when the progress callback asks to stop.
using System;
using System.Collections.Generic;
using System.IO;

namespace TS.Foundation.Apps.SocialApps.Local
{
    public class BackupDecrypter
    {
        public const int WrongPassword = 1;

        private static readonly Dictionary<string, string> _passwords = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The password a backup folder (or a device's backups) is encrypted with; null removes it.</summary>
        public static void SetPassword(string backupOrDeviceId, string password)
        {
            lock (_passwords)
            {
                if (password == null)
                {
                    _passwords.Remove(backupOrDeviceId);
                }
                else
                {
                    _passwords[backupOrDeviceId] = password;
                }
            }
        }

        private static bool IsPassword(string backupOrDeviceId, string password)
        {
            lock (_passwords)
            {
                return _passwords.TryGetValue(backupOrDeviceId, out string known) && known == password;
            }
        }

        public int Decrypt(string backupFolder, string outputFolder, string password, Func<int, int, bool> progress)
        {
            if (!IsPassword(backupFolder, password))
            {
                return WrongPassword;
            }
            string[] files = Directory.GetFiles(backupFolder, "*", SearchOption.AllDirectories);
            for (int i = 0; i < files.Length; i++)
            {
                string target = Path.Combine(outputFolder, Path.GetRelativePath(backupFolder, files[i]));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(files[i], target, true);
                if (!progress(i + 1, files.Length))
                {
                    return 19;
                }
            }
            return 0;
        }

        public int RemoveBackupPassword(string deviceId, string password)
        {
            if (!IsPassword(deviceId, password))
            {
                return WrongPassword;
            }
            SetPassword(deviceId, null);
            return 0;
        }
    }
}
