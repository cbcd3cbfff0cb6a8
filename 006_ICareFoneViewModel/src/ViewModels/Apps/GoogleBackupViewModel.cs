using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewDataItemModels;
using ICareFone.ViewModel.ViewDataModels;
using System.IO;
using TS.Common.Helper;
using TS.Foundation.Apps.SocialApps.Cloud;
using TS.Foundation.Data;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// Backs a WhatsApp backup of Google Drive up to this computer: Login signs in, the backups view
    /// picks the backup (PrepareBackup), StartRun downloads it into a new backup folder
    /// (AndroidDecryptfolder when set) and puts it in the backup list.
    /// </summary>
    public class GoogleBackupViewModel<T> : AppBaseViewModel<T>
        where T : BackupTransferViewData, new()
    {
        private GoogleBackupFileModel _backup;

        public GoogleBackupViewModel()
        {
            ViewData.TransferType = "Backup_Google";
        }

        protected override EnumOperateType_Transfer DoneOperation
        {
            get { return EnumOperateType_Transfer.AndroidBackup_Done; }
        }

        public void Login(string account, string password)
        {
            RunInBackground(() => RunStep(EnumOperateType_Transfer.GoogleLogin, () => CloudBackupStore.Google.SignIn(account, password)));
        }

        public void PrepareBackup(GoogleBackupFileModel backup)
        {
            _backup = backup;
        }

        public override void StartRun()
        {
            RunInBackground(() =>
            {
                string folder = string.IsNullOrEmpty(ViewData.AndroidDecryptfolder) ? BackupFolderHelper.NewBackupFolder() : ViewData.AndroidDecryptfolder;
                string backup = ViewData.AndroidDecryptfolder = Path.Combine(folder, "Data");
                int code = RunStep(EnumOperateType_Transfer.PreDownloadBackup, () => _backup == null ? (int)EnumErrorType.NoData : 0);
                if (code == 0)
                {
                    code = RunStep(EnumOperateType_Transfer.PostDownloadBackup, () => CloudBackupStore.Google.Download(_backup.FileName, backup, OnVMProgressUpdated));
                    OnStepCompleted("Download", new RunInfo(code));
                }
                if (code == 0)
                {
                    code = RunStep(EnumOperateType_Transfer.PreConvert, () =>
                    {
                        int result = ReadBackup(backup, "databases/msgstore.db");
                        if (result == 0)
                        {
                            BackupFolderHelper.AddToBackupList(backup, "Google", _backup.PhoneNumber, "Google Drive");
                        }
                        return result;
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
