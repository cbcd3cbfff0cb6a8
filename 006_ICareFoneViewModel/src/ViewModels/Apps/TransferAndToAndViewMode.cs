using ICareFone.ViewModel.IViewModel;
using ICareFone.ViewModel.ViewDataModels;
using TS.Foundation.Data;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// WhatsApp (Business) from an Android phone to another: StartRun backs the source up and reads
    /// the backup; after the user picks the attachment kinds, PushFiles puts the data on the target.
    /// </summary>
    public class TransferAndToAndViewMode<T> : AppBaseViewModel<T>, IPushFileViewModel<T>
        where T : BackupTransferViewData, new()
    {
        public TransferAndToAndViewMode()
        {
            ViewData.TransferType = "WATransfer_AtoA";
        }

        public override void StartRun()
        {
            RunInBackground(() =>
            {
                string folder = ViewData.AndroidDecryptfolder = WorkFolder(ViewData.AndroidDecryptfolder);
                int code = RunStep(EnumOperateType_Transfer.AndBackupNow, () => BackupSource(folder));
                OnStepCompleted("Backup", new RunInfo(code));
                if (code == 0)
                {
                    code = RunStep(EnumOperateType_Transfer.Trans_AndTransfering_SocialAPP, () => ReadBackup(folder, "databases/msgstore.db"));
                    OnStepCompleted("ReadData", new RunInfo(code));
                }
                return code == 0 ? 0 : FinishTransfer(code);
            });
        }

        /// <summary>
        /// Drops the media folders of the kinds left out (ViewData.AttachmentTypeItems) from the backup,
        /// then restores it to the target.
        /// </summary>
        /// <summary>
        /// The operation PushFiles runs under.
        /// </summary>
        protected virtual EnumOperateType_Transfer PushOperation
        {
            get { return EnumOperateType_Transfer.AndRestoring; }
        }

        public void PushFiles()
        {
            RunInBackground(() =>
            {
                string folder = ViewData.AndroidDecryptfolder;
                int code = RunStep(PushOperation, () =>
                {
                    LeaveOutMedia(folder);
                    return RestoreTarget(folder);
                });
                OnStepCompleted("Transfer", new RunInfo(code));
                return FinishTransfer(code);
            });
        }
    }
}
