using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.ViewDataItemModels;
using ICareFone.ViewModel.ViewDataModels;
using System.IO;
using System.Linq;
using TS.Foundation.Apps.SocialApps.Cloud;
using TS.Foundation.Data;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// Backs a WhatsApp backup of Google Drive up to this computer: Login signs in, the backups view
    /// picks the backup (PrepareBackup), StartRun downloads it (AndroidDecryptfolder); the key views
    /// open its encrypted chat database (Crypt12FilePath) as in a transfer, then StartConvertData makes
    /// it a new listed backup.
    /// </summary>
    public class GoogleBackupViewModel<T> : TransferAndToIosViewMode<T>
        where T : BackupTransferViewData, new()
    {
        private GoogleBackupFileModel _backup;

        public GoogleBackupViewModel()
        {
            ViewData.TransferType = "Backup_Google";
            ConvertOperate = EnumOperateType_Transfer.PreConvert;
            FinishAtConvert = true;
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
                string backup = ViewData.AndroidDecryptfolder = WorkFolder(ViewData.AndroidDecryptfolder);
                int code = RunStep(EnumOperateType_Transfer.PreDownloadBackup, () => _backup == null ? (int)EnumErrorType.NoData : 0);
                if (code == 0)
                {
                    code = RunStep(EnumOperateType_Transfer.PostDownloadBackup, () =>
                    {
                        int result = CloudBackupStore.Google.Download(_backup.FileName, backup, OnVMProgressUpdated);
                        ViewData.Crypt12FilePath = result == 0 ? Directory.GetFiles(backup, "msgstore.db.crypt*", SearchOption.AllDirectories).FirstOrDefault() : null;
                        ViewData.IsBackupCrypt15 = Path.GetExtension(ViewData.Crypt12FilePath) == ".crypt15";
                        return result != 0 ? result : ViewData.Crypt12FilePath == null ? (int)EnumErrorType.NoData : 0;
                    });
                    OnStepCompleted("Download", new RunInfo(code));
                }
                // The key views take over from here.
                return code != 0 ? FinishTransfer(code) : RunStep(EnumOperateType_Transfer.Verify_SocialApp_Key, () => 0);
            });
        }

        protected override int ConvertData()
        {
            return SaveAndroidBackup("Google", _backup.PhoneNumber, "Google Drive");
        }
    }
}
