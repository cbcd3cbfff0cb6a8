using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.VMDatas;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// Runs on an iPhone that need no chat app: turning its backup encryption off.
    /// </summary>
    public class IOSViewModelBase<T> : ProcessViewModelBase<T>
        where T : VMDataBase, new()
    {
        /// <summary>
        /// Turns the backup encryption of the iPhone off with its password; the result is a
        /// BackupPasswordRemoveResultEnum value (0 done, 1 password refused).
        /// </summary>
        public void RemoveIOSPassword(string deviceId, dynamic password)
        {
            string text = password;
            RunInBackground(() => RunStep(EnumOperateType_Transfer.REMOVE_BACKUP_PASSWORD, () => DeviceHelper.IOSDeviceService.RemoveBackupPassword(deviceId, text), deviceId));
        }
    }
}
