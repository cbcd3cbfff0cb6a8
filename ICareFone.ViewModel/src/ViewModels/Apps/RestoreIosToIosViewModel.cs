/*
 * Runs the whole restore as one background step: StartRun prepares the backup into IOSBackupfolder
 * and puts it on device 2, then ends the transfer.
 */
using ICareFone.ViewModel.ViewDataModels;
using TS.Foundation.Data;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// Restores the selected iPhone backup to an iPhone (device 2) in one run: its app data into
    /// IOSBackupfolder, then onto the phone.
    /// </summary>
    public class RestoreIosToIosViewModel<T> : TransferIosToIosViewModel<T>
        where T : BackupTransferViewData, new()
    {
        public RestoreIosToIosViewModel()
        {
            ViewData.TransferType = "Restore_iOStoiOS";
        }

        protected override EnumOperateType_Transfer DoneOperation
        {
            get { return EnumOperateType_Transfer.IosRestore_Done; }
        }

        public override void StartRun()
        {
            RunInBackground(() =>
            {
                // WorkFolder's path is stored back into ViewData so the restore and the views use
                // the same folder.
                string folder = ViewData.IOSBackupfolder = WorkFolder(ViewData.IOSBackupfolder);
                int code = RunStep(EnumOperateType_Transfer.PushUserDataFileOperation, () =>
                {
                    int result = PrepareSelectedBackup(folder, true);
                    // A nonzero code from preparing the backup skips the restore and becomes the
                    // step's result.
                    return result != 0 ? result : RestoreTarget(folder);
                }, ViewData.DeviceID2);
                OnStepCompleted("Restore", new RunInfo(code));
                // There is no attachment choice or second call, so FinishTransfer runs on success
                // as well as failure.
                return FinishTransfer(code);
            });
        }
    }
}
