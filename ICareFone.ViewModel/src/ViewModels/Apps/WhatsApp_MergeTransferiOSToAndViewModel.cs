using ICareFone.ViewModel.ViewDataModels;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// The merge transfer of WhatsApp, from an iPhone to an Android phone, with the operations its step helper follows.
    /// </summary>
    public class WhatsApp_MergeTransferiOSToAndViewModel<T> : MergeDatabaseViewModel<T>
        where T : BackupTransferViewData, new()
    {
        public WhatsApp_MergeTransferiOSToAndViewModel()
        {
            ViewData.TransferType = "WAMergeTransfer_iOStoA";
            IosSource = true;
            BackupOperate = EnumOperateType_Transfer.AndTransfering;
            IosBackupOperate = EnumOperateType_Transfer.IosDetectiPhone;
            VerifyOperate = EnumOperateType_Transfer.WhatsApp_BackupAppAccountVerify;
            ConvertOperate = EnumOperateType_Transfer.IosDecryptBuexr;
            MergeOperate = EnumOperateType_Transfer.Trans_PrepareToTransferFile;
            RestoreOperate = EnumOperateType_Transfer.AndRestoring;
        }
    }
}
