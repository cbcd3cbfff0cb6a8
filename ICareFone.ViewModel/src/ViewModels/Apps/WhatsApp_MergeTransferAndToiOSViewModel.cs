using ICareFone.ViewModel.ViewDataModels;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// The merge transfer of WhatsApp, from an Android phone to an iPhone, with the operations its step helper follows.
    /// </summary>
    public class WhatsApp_MergeTransferAndToiOSViewModel<T> : MergeDatabaseViewModel<T>
        where T : BackupTransferViewData, new()
    {
        public WhatsApp_MergeTransferAndToiOSViewModel()
        {
            ViewData.TransferType = "WAMergeTransfer_AtoiOS";
            BackupOperate = EnumOperateType_Transfer.BackupingWhatsAppAndroidData;
            IosBackupOperate = EnumOperateType_Transfer.BackupingWhatsAppIosData;
            VerifyOperate = EnumOperateType_Transfer.TransferVerify;
            ConvertOperate = EnumOperateType_Transfer.DecryptionWhatsAppRTETable;
            MergeOperate = EnumOperateType_Transfer.IosWABMergeDatabase;
            DatabaseOperate = EnumOperateType_Transfer.Android_PushFiles_TableMsgFiles;
            RestoreOperate = EnumOperateType_Transfer.PushDataBase;
        }
    }
}
