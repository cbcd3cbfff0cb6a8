using ICareFone.ViewModel.IViewModel;
using ICareFone.ViewModel.ViewDataModels;
using System.IO;
using TS.Common.Helper;
using TS.Foundation.Apps.SocialApps.Local;
using TS.Foundation.Data;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// LINE from an iPhone to an Android phone: StartRun backs up LINE on the iPhone; once the user
    /// has signed in, UploadLINEGoogleDatabase takes the account's LINE data on the Android phone;
    /// StartConvertData puts the iPhone's chats into it and restores it there.
    /// </summary>
    public class LINE_IosToAndViewModel<T> : AppBaseViewModel<T>, INeedConvertViewModel<T>
        where T : BackupTransferViewData, new()
    {
        /// <summary>
        /// The chat database of LINE on iOS and where LINE on Android keeps it.
        /// </summary>
        private const string IosChats = "Line.sqlite", AndroidChats = "databases/naver_line";

        private readonly AppDataBackup _appData = new AppDataBackup();

        public LINE_IosToAndViewModel()
        {
            ViewData.TransferType = "LINETransfer_iOStoA";
        }

        public override void StartRun()
        {
            RunInBackground(() =>
            {
                string folder = ViewData.IOSBackupfolder = WorkFolder(ViewData.IOSBackupfolder);
                int code = RunStep(EnumOperateType_Transfer.IosToAndroid_LINE_BackingUp, () =>
                {
                    int result = BackupSource(folder);
                    return result != 0 ? result : ReadBackup(folder, IosChats);
                });
                OnStepCompleted("Backup", new RunInfo(code));
                return code == 0 ? 0 : FinishTransfer(code);
            });
        }

        /// <summary>
        /// Runs the operation given: reads LINE's data of the account on the Android phone.
        /// </summary>
        public void UploadLINEGoogleDatabase(EnumOperateType_Transfer oper)
        {
            RunInBackground(() =>
            {
                string folder = ViewData.AndroidEncryptfolder = WorkFolder(ViewData.AndroidEncryptfolder);
                return RunStep(oper, () =>
                {
                    DiskHelper.DeleteDirectory(folder);
                    return _appData.BackupAppData(ViewData.DeviceID2, SocialAppIds.Of(ViewData.DeviceID2), folder, OnVMProgressUpdated);
                });
            });
        }

        public void StartConvertData()
        {
            RunInBackground(() =>
            {
                string folder = ViewData.AndroidEncryptfolder;
                int code = RunStep(EnumOperateType_Transfer.ConvertToSendBackup_LINEChatsOnly_IOS_to_Android, () =>
                {
                    string chats = Path.Combine(folder, AndroidChats);
                    Directory.CreateDirectory(Path.GetDirectoryName(chats));
                    File.Copy(Path.Combine(ViewData.IOSBackupfolder, IosChats), chats, true);
                    return 0;
                });
                if (code == 0)
                {
                    code = RunStep(EnumOperateType_Transfer.RestoreLINE, () => RestoreTarget(folder));
                }
                OnStepCompleted("Restore", new RunInfo(code));
                return FinishTransfer(code);
            });
        }
    }
}
