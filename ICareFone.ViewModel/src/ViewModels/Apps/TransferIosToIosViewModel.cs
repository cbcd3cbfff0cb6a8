using ICareFone.ViewModel.IViewModel;
using ICareFone.ViewModel.ViewDataModels;
using TS.Foundation.Data;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// WhatsApp (Business) from an iPhone to another: StartRun backs the source up; once the user has
    /// logged out of the app on the target, RestoreToIOS restores the backup there.
    /// </summary>
    public class TransferIosToIosViewModel<T> : AppBaseViewModel<T>, IRestoreViewModel<T>
        where T : BackupTransferViewData, new()
    {
        public TransferIosToIosViewModel()
        {
            ViewData.TransferType = "WATransfer_iOStoiOS";
        }

        /// <summary>
        /// Also sets the folder the backup goes to.
        /// </summary>
        public override void Init()
        {
            base.Init();
            ViewData.IOSBackupfolder = WorkFolder(ViewData.IOSBackupfolder);
        }

        public override void StartRun()
        {
            RunInBackground(() =>
            {
                string folder = ViewData.IOSBackupfolder;
                int code = RunStep(EnumOperateType_Transfer.InstalledWhatsApp, () =>
                {
                    int result = BackupSource(folder);
                    // The phone has let the backup through: the views close their unlock prompt.
                    VMActionProgressMiddleUpdated?.Invoke(ViewData);
                    return result != 0 ? result : ReadBackup(folder, "ChatStorage.sqlite");
                });
                OnStepCompleted("Backup", new RunInfo(code));
                return code == 0 ? 0 : FinishTransfer(code);
            });
        }

        /// <summary>
        /// The operation RestoreToIOS runs under.
        /// </summary>
        protected virtual EnumOperateType_Transfer RestoreOperation
        {
            get { return EnumOperateType_Transfer.Transfering_AndroidToIOS_WhatsApp; }
        }

        public void RestoreToIOS()
        {
            RunInBackground(() =>
            {
                int code = RunStep(RestoreOperation, () => RestoreTarget(ViewData.IOSBackupfolder));
                OnStepCompleted("Restore", new RunInfo(code));
                return FinishTransfer(code);
            });
        }
    }
}
