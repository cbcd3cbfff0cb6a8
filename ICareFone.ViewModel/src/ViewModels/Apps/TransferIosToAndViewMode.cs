using ICareFone.ViewModel.IViewModel;
using ICareFone.ViewModel.ViewDataModels;
using System.IO;
using TS.Common.Helper;
using TS.Foundation.Apps.SocialApps.Local;
using TS.Foundation.Data;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// WhatsApp (Business) from an iPhone to an Android phone: StartRun backs the iPhone's app data up;
    /// once the key view has the target account's phone number, StartConvertData converts the chats to
    /// the Android app's database with the attachments and restores it to the Android phone (PushFiles
    /// repeats that last step).
    /// </summary>
    public class TransferIosToAndViewMode<T> : AppBaseViewModel<T>, INeedConvertViewModel<T>, IPushFileViewModel<T>
        where T : BackupTransferViewData, new()
    {
        private readonly AppDataConverter _converter = new AppDataConverter();

        public TransferIosToAndViewMode()
        {
            ViewData.TransferType = "WATransfer_iOStoA";
        }

        public override void StartRun()
        {
            RunInBackground(() =>
            {
                string folder = ViewData.IOSBackupfolder = WorkFolder(ViewData.IOSBackupfolder);
                int code = RunStep(EnumOperateType_Transfer.InstalledWhatsApp, () =>
                {
                    int result = BackupSource(folder);
                    // The phone has let the backup through: the views close their unlock prompt.
                    VMActionProgressMiddleUpdated?.Invoke(ViewData);
                    return result != 0 ? result : ReadBackup(folder, "ChatStorage.sqlite");
                });
                OnStepCompleted("Backup", new RunInfo(code));
                return code != 0 ? FinishTransfer(code) : RunStep(EnumOperateType_Transfer.WhatsApp_General_AccountChanged_IOS_to_Android, () => 0);
            });
        }

        public void StartConvertData()
        {
            RunInBackground(() =>
            {
                string folder = ViewData.AndroidDecryptfolder = WorkFolder(ViewData.AndroidDecryptfolder);
                int code = RunStep(EnumOperateType_Transfer.ConvertToSendBackup_IosToAndroid_WhatsApp, () =>
                {
                    DiskHelper.DeleteDirectory(folder);
                    int result = _converter.Convert(ViewData.IOSBackupfolder, true, folder, OnVMProgressUpdated);
                    LeaveOutMedia(folder);
                    return result;
                });
                OnStepCompleted("Convert", new RunInfo(code));
                return code != 0 ? FinishTransfer(code) : Push();
            });
        }

        public void PushFiles()
        {
            RunInBackground(Push);
        }

        private int Push()
        {
            int code = RunStep(EnumOperateType_Transfer.Transfering_IosToAndroid_WhatsApp, () => RestoreTarget(ViewData.AndroidDecryptfolder));
            OnStepCompleted("Transfer", new RunInfo(code));
            return FinishTransfer(code);
        }
    }
}
