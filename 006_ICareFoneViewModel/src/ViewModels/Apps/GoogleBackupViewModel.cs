using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewDataItemModels;
using ICareFone.ViewModel.ViewDataModels;
using System.IO;
using System.Linq;
using TS.Common.Helper;
using TS.Foundation.Apps.SocialApps.Cloud;
using TS.Foundation.Data;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// Backs a WhatsApp backup of Google Drive up to this computer: Login signs in, the backups view
    /// picks the backup (PrepareBackup), StartRun downloads it into a new backup folder
    /// (AndroidDecryptfolder; under the one set, if any); the key views open its encrypted chat
    /// database (Crypt12FilePath) as in a transfer, then StartConvertData puts it in the backup list.
    /// </summary>
    public class GoogleBackupViewModel<T> : TransferAndToIosViewMode<T>
        where T : BackupTransferViewData, new()
    {
        private GoogleBackupFileModel _backup;

        public GoogleBackupViewModel()
        {
            ViewData.TransferType = "Backup_Google";
            KeyOperate = EnumOperateType_Transfer.Verify_SocialApp_Key;
            ConvertOperate = EnumOperateType_Transfer.PreConvert;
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
                    code = RunStep(EnumOperateType_Transfer.PostDownloadBackup, () =>
                    {
                        int result = CloudBackupStore.Google.Download(_backup.FileName, backup, OnVMProgressUpdated);
                        ViewData.Crypt12FilePath = result == 0 ? Directory.GetFiles(backup, "msgstore.db.crypt*", SearchOption.AllDirectories).FirstOrDefault() : null;
                        return result != 0 ? result : ViewData.Crypt12FilePath == null ? (int)EnumErrorType.NoData : 0;
                    });
                    OnStepCompleted("Download", new RunInfo(code));
                }
                if (code != 0)
                {
                    DiskHelper.DeleteDirectory(folder);
                    return FinishTransfer(code);
                }
                // The key views take over from here.
                return RunStep(EnumOperateType_Transfer.Verify_SocialApp_Key, () => 0);
            });
        }

        /// <summary>
        /// Once the key has opened the chat database: the backup goes in the backup list.
        /// </summary>
        public override void StartConvertData()
        {
            RunInBackground(() =>
            {
                int code = RunStep(ConvertOperate, () =>
                {
                    int result = ReadBackup(ViewData.AndroidDecryptfolder, AndroidDatabase);
                    if (result == 0)
                    {
                        BackupFolderHelper.AddToBackupList(ViewData.AndroidDecryptfolder, "Google", _backup.PhoneNumber, "Google Drive");
                    }
                    return result;
                });
                return FinishTransfer(code);
            });
        }
    }
}
