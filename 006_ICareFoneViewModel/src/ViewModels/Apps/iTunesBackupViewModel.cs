using ICareFone.ViewModel.ViewDataModels;
using TS.Foundation.Apps.SocialApps.Local;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// Backups of iTunes on this computer: an encrypted one is decrypted into another folder before
    /// it is viewed or restored.
    /// </summary>
    public class iTunesBackupViewModel<T> : ProcessViewModelBase<T>
        where T : ViewDataBase, new()
    {
        /// <summary>
        /// Decrypts the backup into the output folder with the password; the result code goes to the
        /// hub (0 when the copy is readable).
        /// </summary>
        public void DecryptiTunesBackup(string backupFolder, string outputFolder, dynamic password)
        {
            string pwd = password;
            RunInBackground(() => RunStep(EnumOperateType_Transfer.DECRYPT_ITUANS_BACKUP, () => new BackupDecrypter().Decrypt(backupFolder, outputFolder, pwd, OnVMProgressUpdated)));
        }
    }
}
