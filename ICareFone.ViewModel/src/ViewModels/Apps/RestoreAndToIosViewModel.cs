using ICareFone.ViewModel.IViewModel;
using ICareFone.ViewModel.ViewDataModels;
using TS.Common.Helper;
using TS.Foundation.Apps.SocialApps.Local;
using TS.Foundation.Data;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// Restores the selected Android backup to an iPhone (device 2): StartRun puts its app data into
    /// AndroidDecryptfolder; after the user picks the attachment kinds, StartConvertData converts it
    /// into IOSBackupfolder; once the user has logged out of the app on the phone, RestoreToIOS puts
    /// it there.
    /// </summary>
    public class RestoreAndToIosViewModel<T> : TransferIosToIosViewModel<T>, INeedConvertViewModel<T>
        where T : BackupTransferViewData, new()
    {
        public RestoreAndToIosViewModel()
        {
            ViewData.TransferType = "Restore_AtoiOS";
        }

        protected override EnumOperateType_Transfer DoneOperation
        {
            get { return EnumOperateType_Transfer.IosRestore_Done; }
        }

        protected override EnumOperateType_Transfer RestoreOperation
        {
            get { return EnumOperateType_Transfer.PushUserDataFileOperation; }
        }

        public override void StartRun()
        {
            RunInBackground(() =>
            {
                string folder = ViewData.AndroidDecryptfolder = WorkFolder(ViewData.AndroidDecryptfolder);
                int code = RunStep(EnumOperateType_Transfer.DecryptIOSBackup, () => PrepareSelectedBackup(folder, false));
                OnStepCompleted("ReadData", new RunInfo(code));
                return code == 0 ? 0 : FinishTransfer(code);
            });
        }

        public void StartConvertData()
        {
            RunInBackground(() =>
            {
                string folder = ViewData.IOSBackupfolder = WorkFolder(ViewData.IOSBackupfolder);
                int code = RunStep(EnumOperateType_Transfer.ConvertAndroidBackup, () =>
                {
                    LeaveOutMedia(ViewData.AndroidDecryptfolder);
                    DiskHelper.DeleteDirectory(folder);
                    return new AppDataConverter().Convert(ViewData.AndroidDecryptfolder, false, folder, OnVMProgressUpdated);
                });
                OnStepCompleted("Convert", new RunInfo(code));
                return code == 0 ? 0 : FinishTransfer(code);
            });
        }
    }
}
