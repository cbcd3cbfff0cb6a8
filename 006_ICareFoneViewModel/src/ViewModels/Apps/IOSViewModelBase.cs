using ICareFone.ViewModel.ViewDataModels;
using TS.Foundation.Apps.SocialApps.Local;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// Operations on a connected iPhone itself.
    /// </summary>
    public class IOSViewModelBase<T> : ProcessViewModelBase<T>
        where T : ViewDataBase, new()
    {
        /// <summary>
        /// Turns off the encryption of the phone's backups; the result (BackupPasswordRemoveResultEnum:
        /// 0 done, 1 password refused) goes to the hub.
        /// </summary>
        public void RemoveIOSPassword(string deviceId, dynamic password)
        {
            string pwd = password;
            RunInBackground(() => RunStep(EnumOperateType_Transfer.REMOVE_BACKUP_PASSWORD, () => new BackupDecrypter().RemoveBackupPassword(deviceId, pwd)));
        }
    }
}
