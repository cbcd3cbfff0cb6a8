// Stand-in for the maker's cloud sign-in and storage SDK (Google Drive, iCloud; not published): keeps its
// accounts (password, two-step code and trusted phone if any, backups) in memory. SignIn refuses a wrong
// password (AccountOrPwdError), asks an account with a two-step code for it (NeedDoubleVerify; VerifyCode takes
// it) and remembers the account signed in; ListBackups and Download answer for that account only (NoData when none is).
using System;
using System.Collections.Generic;
using System.Linq;
using TS.Foundation.Apps.SocialApps.Local;
using TSCommon.iCloud;

namespace TS.Foundation.Apps.SocialApps.Cloud
{
    public class CloudBackupStore
    {
        public static readonly CloudBackupStore Google = new CloudBackupStore();

        public static readonly CloudBackupStore ICloud = new CloudBackupStore();

        private readonly Dictionary<string, string> _passwords = new Dictionary<string, string>();
        private readonly Dictionary<string, List<CloudBackup>> _backups = new Dictionary<string, List<CloudBackup>>();
        private readonly Dictionary<string, string[]> _twoStep = new Dictionary<string, string[]>();
        private string _pending;
        private string _signedIn;

        public void AddAccount(string account, string password, string verifyCode = null, string trustedPhone = null)
        {
            lock (_passwords)
            {
                _passwords[account] = password;
                _twoStep[account] = verifyCode == null ? null : new[] { verifyCode, trustedPhone };
                _backups[account] = new List<CloudBackup>();
            }
        }

        public void AddBackup(string account, CloudBackup backup)
        {
            lock (_passwords)
            {
                _backups[account].Add(backup);
            }
        }

        public int SignIn(string account, string password)
        {
            lock (_passwords)
            {
                string known;
                if (account == null || !_passwords.TryGetValue(account, out known) || known != password)
                {
                    return (int)ICloudLoginSyncCode.AccountOrPwdError;
                }
                if (_twoStep[account] != null)
                {
                    _pending = account;
                    return (int)ICloudLoginSyncCode.NeedDoubleVerify;
                }
                _signedIn = account;
                return 0;
            }
        }

        /// <summary>The trusted phone the two-step code goes to; AccountOrPwdError when no sign-in waits for it.</summary>
        public int SendCode(out string trustedPhone)
        {
            lock (_passwords)
            {
                trustedPhone = _pending == null ? null : _twoStep[_pending][1];
                return _pending == null ? (int)ICloudLoginSyncCode.AccountOrPwdError : 0;
            }
        }

        public int VerifyCode(string code)
        {
            lock (_passwords)
            {
                if (_pending == null || _twoStep[_pending][0] != code)
                {
                    return (int)ICloudLoginSyncCode.AccountOrPwdError;
                }
                _signedIn = _pending;
                _pending = null;
                return 0;
            }
        }

        /// <summary>The backups of the account signed in; null when none is.</summary>
        public List<CloudBackup> ListBackups()
        {
            lock (_passwords)
            {
                return _signedIn == null ? null : _backups[_signedIn].ToList();
            }
        }

        /// <summary>Writes the named backup's files into the folder; 19 when the progress callback asks to stop.</summary>
        public int Download(string name, string folder, Func<int, int, bool> progress)
        {
            CloudBackup backup = ListBackups()?.FirstOrDefault(o => o.Name == name);
            if (backup == null)
            {
                return (int)ICloudLoginSyncCode.NoData;
            }
            return AppDataBackup.WriteFiles(backup.Files.ToList(), folder, progress);
        }
    }
}
