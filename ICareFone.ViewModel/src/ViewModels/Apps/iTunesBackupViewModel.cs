using ICareFone.ViewModel.VMDatas;
using TS.Foundation.Apps.SocialApps.Local;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// Decrypts an encrypted iPhone backup (made by iTunes) into a folder, so it can be viewed and restored.
    /// </summary>
    public class iTunesBackupViewModel<T> : IOSViewModelBase<T>
        where T : VMDataBase, new()
    {
        /// <summary>
        /// The result is 0 when the decrypted backup is in the target folder.
        /// </summary>
        public void DecryptiTunesBackup(string backup, string target, dynamic password)
        {
            string text = password;
            RunInBackground(() => RunStep(EnumOperateType_Transfer.DECRYPT_ITUANS_BACKUP, () => new ITunesBackupDecryptor().Decrypt(backup, target, text, OnVMProgressUpdated)));
        }
    }
}
