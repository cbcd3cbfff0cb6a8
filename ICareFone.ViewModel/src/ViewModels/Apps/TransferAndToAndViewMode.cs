using ICareFone.ViewModel.IViewModel;
using ICareFone.ViewModel.ViewDataModels;
using TS.Foundation.Data;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// WhatsApp (Business) from an Android phone to another: once the user has picked the app's backup
    /// on the source (DeviceCrypt12FilePath), StartRun copies the source's data and reads the backup; after
    /// the user picks the attachment kinds, PushFiles puts the data on the target.
    /// </summary>
    public class TransferAndToAndViewMode<T> : AppBaseViewModel<T>, IPushFileViewModel<T>
        where T : BackupTransferViewData, new()
    {
        public TransferAndToAndViewMode()
        {
            ViewData.TransferType = "WATransfer_AtoA";
        }

        /// <summary>
        /// Also sets the folders the run and its views use (the backup goes to AndroidDecryptfolder).
        /// </summary>
        public override void Init()
        {
            base.Init();
            ViewData.AndroidEncryptfolder = WorkFolder(ViewData.AndroidEncryptfolder);
            ViewData.AndroidDecryptfolder = WorkFolder(ViewData.AndroidDecryptfolder);
        }

        public override void StartRun()
        {
            RunInBackground(() =>
            {
                string folder = ViewData.AndroidDecryptfolder;
                // Both operations are step 1 of the Android-to-Android helper (progress, error with a
                // retry of the run); the second one's success opens the attachment choice.
                int code = RunStep(EnumOperateType_Transfer.AndTransfering, () => BackupSource(folder));
                OnStepCompleted("Backup", new RunInfo(code));
                if (code == 0)
                {
                    code = RunStep(EnumOperateType_Transfer.Trans_AndTransfering_SocialAPP, () => ReadBackup(folder, ViewData.DeviceCrypt12FilePath));
                    OnStepCompleted("ReadData", new RunInfo(code));
                }
                return code == 0 ? 0 : FinishTransfer(code);
            });
        }

        /// <summary>
        /// The operation PushFiles runs under.
        /// </summary>
        protected virtual EnumOperateType_Transfer PushOperation
        {
            get { return EnumOperateType_Transfer.AndRestoring; }
        }

        /// <summary>
        /// Drops the media folders of the kinds left out (ViewData.AttachmentTypeItems) from the backup,
        /// then restores it to the target.
        /// </summary>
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
