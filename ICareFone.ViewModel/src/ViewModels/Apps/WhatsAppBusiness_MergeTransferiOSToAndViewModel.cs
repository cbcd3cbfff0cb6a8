using ICareFone.ViewModel.ViewDataModels;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// The merge transfer of WhatsApp Business, from an iPhone to an Android phone, with the operations its step helper follows.
    /// </summary>
    public class WhatsAppBusiness_MergeTransferiOSToAndViewModel<T> : MergeDatabaseViewModel<T>
        where T : BackupTransferViewData, new()
    {
        public WhatsAppBusiness_MergeTransferiOSToAndViewModel()
        {
            ViewData.TransferType = "WAMergeTransfer_iOStoA";
            IosSource = true;
            BackupOperate = EnumOperateType_Transfer.BackupingWABDataOnAndroid;
            IosBackupOperate = EnumOperateType_Transfer.BackupingWhatsAppIosData;
            VerifyOperate = EnumOperateType_Transfer.WABAndroidVerify;
            ConvertOperate = EnumOperateType_Transfer.DecryptionWhatsAppRTETable;
            MergeOperate = EnumOperateType_Transfer.ContinueMergeAPPDatabase;
            RestoreOperate = EnumOperateType_Transfer.Android_PushDataBase;
        }
    }
}
