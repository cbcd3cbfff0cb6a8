using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewDataModels;
using TS.Foundation.Data;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// Restores the selected backup (SocialAppsHelper.CurrentSelectedBackup) to an Android phone
    /// (device 2): StartRun puts its app data, converted when it is an iPhone backup, into
    /// AndroidDecryptfolder; after the user picks the attachment kinds, PushFiles puts it on the phone.
    /// </summary>
    public class RestoreAndToAndViewModel<T> : TransferAndToAndViewMode<T>
        where T : BackupTransferViewData, new()
    {
        public RestoreAndToAndViewModel()
        {
            ViewData.TransferType = "Restore_AtoA";
        }

        protected override EnumOperateType_Transfer DoneOperation
        {
            get { return EnumOperateType_Transfer.AndroidRestore_Done; }
        }

        protected override EnumOperateType_Transfer PushOperation
        {
            get { return EnumOperateType_Transfer.PushBackupToTargetDevice; }
        }

        /// <summary>
        /// A GBWhatsApp backup restored here goes to WhatsApp (RestoreAndGBToAndGBViewModel keeps GBWhatsApp).
        /// </summary>
        protected override string AppId(string deviceId)
        {
            return SocialAppsHelper.IsGBWhatsApp ? SocialAppIds.WhatsApp(deviceId) : base.AppId(deviceId);
        }

        public override void StartRun()
        {
            RunInBackground(() =>
            {
                string folder = ViewData.AndroidDecryptfolder = WorkFolder(ViewData.AndroidDecryptfolder);
                int code = RunStep(EnumOperateType_Transfer.CreatNewFolderAndBackupPath, () => PrepareSelectedBackup(folder, false));
                OnStepCompleted("ReadData", new RunInfo(code));
                // The views show the attachment kinds once this step ends well.
                return code == 0 ? RunStep(EnumOperateType_Transfer.StartEndToEndGetKeyViewOperation, () => 0) : FinishTransfer(code);
            });
        }
    }
}
