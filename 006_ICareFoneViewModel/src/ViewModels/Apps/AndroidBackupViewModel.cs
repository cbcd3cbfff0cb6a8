using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewDataModels;
using System.IO;
using TS.Common.Helper;
using TS.Foundation.Data;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// Backs WhatsApp (Business, GB) of an Android phone (device 1) up to this computer: the app's
    /// data in a new backup folder (AndroidDecryptfolder when set), read for its chats (the app's backup
    /// the user picked, DeviceCrypt12FilePath, else its chat database), then its entry in the backup list.
    /// </summary>
    public class AndroidBackupViewModel<T> : AppBaseViewModel<T>
        where T : BackupTransferViewData, new()
    {
        public AndroidBackupViewModel()
        {
            ViewData.TransferType = "Backup_Android";
        }

        protected override EnumOperateType_Transfer DoneOperation
        {
            get { return EnumOperateType_Transfer.AndroidBackup_Done; }
        }

        /// <summary>
        /// The operations of the three steps: back up, read the chats, put in the list.
        /// </summary>
        protected virtual EnumOperateType_Transfer[] Operations
        {
            get { return new[] { EnumOperateType_Transfer.BackupProgress_Android, EnumOperateType_Transfer.FoundBackup_Android, EnumOperateType_Transfer.DataPacking }; }
        }

        public override void StartRun()
        {
            RunInBackground(() =>
            {
                string folder = string.IsNullOrEmpty(ViewData.AndroidDecryptfolder) ? BackupFolderHelper.NewBackupFolder() : ViewData.AndroidDecryptfolder;
                string backup = ViewData.AndroidDecryptfolder = Path.Combine(folder, "Data");
                int code = RunStep(Operations[0], () => BackupSource(backup), ViewData.DeviceID1);
                OnStepCompleted("Backup", new RunInfo(code));
                if (code == 0)
                {
                    code = RunStep(Operations[1], () => ReadBackup(backup, string.IsNullOrEmpty(ViewData.DeviceCrypt12FilePath) ? "databases/msgstore.db" : ViewData.DeviceCrypt12FilePath));
                }
                if (code == 0)
                {
                    code = RunStep(Operations[2], () =>
                    {
                        BackupFolderHelper.AddToBackupList(backup, "Device", ViewData.DeviceName1, ViewData.DeviceName1);
                        return 0;
                    });
                }
                if (code != 0)
                {
                    DiskHelper.DeleteDirectory(folder);
                }
                return FinishTransfer(code);
            });
        }
    }
}
