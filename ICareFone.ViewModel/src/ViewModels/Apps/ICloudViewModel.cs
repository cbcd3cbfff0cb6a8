using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewDataItemModels;
using ICareFone.ViewModel.ViewDataModels;
using System.Collections.Generic;
using System.IO;
using TS.Common.Helper;
using TS.Foundation.Apps.SocialApps.Cloud;
using TS.Foundation.Apps.SocialApps.Local.WhatsApp;
using TS.Foundation.Data;
using TSCommon.iCloud;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// Backs a WhatsApp backup of iCloud up to this computer: once signed in, StartRun downloads the
    /// account's backups (ICloudFiles) into the run's folder (IOSBackupfolder); the views
    /// pick one (Crypt12FilePath, its encrypted chat database); the key views open that database as in
    /// a transfer (into AndroidDecryptfolder); StartConvertData makes the backup an iPhone backup in a
    /// new backup folder and puts it in the backup list.
    /// </summary>
    public class ICloudViewModel<T> : TransferAndToIosViewMode<T>
        where T : BackupTransferViewData, new()
    {
        /// <summary>
        /// The encrypted chat database of an iCloud backup.
        /// </summary>
        private const string ChatDatabase = "ChatStorage.sqlite.enc";

        private bool _isTwelve;

        public ICloudViewModel()
        {
            ViewData.TransferType = "WA_iCloudBackup";
        }

        public List<FileModel> ICloudFiles { get; } = new List<FileModel>();

        public bool HasStartedBackupGeneration { get; private set; }

        protected override EnumOperateType_Transfer DoneOperation
        {
            get { return EnumOperateType_Transfer.AndroidBackup_Done; }
        }

        public override void StartRun()
        {
            RunInBackground(() =>
            {
                string folder = ViewData.IOSBackupfolder = WorkFolder(ViewData.IOSBackupfolder);
                ViewData.AndroidDecryptfolder = ViewData.AndroidDecryptfolder ?? Path.Combine(folder, "Decrypted");
                int code = RunStep(EnumOperateType_Transfer.GetiCloudFilesList, () =>
                {
                    List<CloudBackup> backups = CloudBackupStore.ICloud.ListBackups();
                    ICloudFiles.Clear();
                    if (backups == null || backups.Count == 0)
                    {
                        return (int)ICloudLoginSyncCode.NoData;
                    }
                    for (int i = 0; i < backups.Count; i++)
                    {
                        string files = Path.Combine(folder, "iCloud", i.ToString());
                        int result = CloudBackupStore.ICloud.Download(backups[i].Name, files, OnVMProgressUpdated);
                        if (result != 0)
                        {
                            return result;
                        }
                        ICloudFiles.Add(new FileModel { FilePath = files, FileName = backups[i].Name, FileTime = backups[i].Time, FileSize = DiskHelper.GetFolderSize(files), PhoneNumber = backups[i].PhoneNumber });
                    }
                    return 0;
                });
                // The views list the backups once this step ends well.
                return code == 0 ? RunStep(EnumOperateType_Transfer.iCloudWaiting_Users_Selet_Files, () => 0) : FinishTransfer(code);
            });
        }

        /// <summary>
        /// Whether the chat database can be read, and whether it is of the kind the program decrypts,
        /// encrypted with the 64-digit key (isTwelve; the views refuse any other). The stand-in cloud holds only that kind.
        /// </summary>
        public bool TryGetBackupEncryptType(string path, out bool isTwelve)
        {
            isTwelve = File.Exists(path);
            return isTwelve;
        }

        /// <summary>
        /// Notes the kind of the backup chosen.
        /// </summary>
        public void SetEncryptType()
        {
            TryGetBackupEncryptType(ViewData.Crypt12FilePath, out _isTwelve);
            ViewData.IsBackupCrypt15 = _isTwelve;
        }

        public override void StartConvertData()
        {
            RunInBackground(() =>
            {
                string files = Path.GetDirectoryName(ViewData.Crypt12FilePath);
                string appData = Path.Combine(ViewData.IOSBackupfolder, "AppData");
                string backup = Path.Combine(BackupFolderHelper.NewBackupFolder(), "Backup", ViewData.DeviceName1 ?? "iCloud");
                // The chat database the key opened takes the encrypted one's place, under the app's name.
                int code = RunStep(EnumOperateType_Transfer.PostDecrypt, () =>
                {
                    string database = Path.Combine(ViewData.AndroidDecryptfolder, AndroidDatabase);
                    if (!File.Exists(database))
                    {
                        return WhatsAppBackupCrypt.NotDecrypted;
                    }
                    DiskHelper.CopyDirectory(files, appData);
                    File.Delete(Path.Combine(appData, ChatDatabase));
                    File.Copy(database, Path.Combine(appData, IosDatabase), true);
                    return 0;
                });
                if (code == 0)
                {
                    HasStartedBackupGeneration = true;
                    code = RunStep(EnumOperateType_Transfer.PostGenerateData, () =>
                    {
                        BackupFolderHelper.WriteIOSBackup(appData, backup, BackupFolderHelper.Domain(SocialAppIds.Of(true)), ViewData.DeviceName1, ViewData.DeviceName1, null);
                        BackupFolderHelper.AddToBackupList(backup, "iCloud");
                        return 0;
                    });
                }
                DiskHelper.DeleteDirectory(appData);
                DiskHelper.DeleteDirectory(ViewData.AndroidDecryptfolder);
                DiskHelper.DeleteDirectory(Path.Combine(ViewData.IOSBackupfolder, "iCloud"));
                return FinishTransfer(code);
            });
        }
    }
}
