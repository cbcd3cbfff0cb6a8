using ICareFone.ViewModel.ViewDataModels;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// The merge transfer of WhatsApp Business, from an Android phone to an iPhone, with the operations its step helper follows.
    /// </summary>
    public class WhatsAppBusiness_MergeTransferAndToiOSViewModel<T> : MergeDatabaseViewModel<T>
        where T : BackupTransferViewData, new()
    {
        public WhatsAppBusiness_MergeTransferAndToiOSViewModel()
        {
            ViewData.TransferType = "WAMergeTransfer_AtoiOS";
            BackupOperate = EnumOperateType_Transfer.GetAndroidWhatsAppBackupKey;
            IosBackupOperate = EnumOperateType_Transfer.WaitCloseiOSDevice;
            VerifyOperate = EnumOperateType_Transfer.VerificationAndroidWhatsApp;
            ConvertOperate = EnumOperateType_Transfer.OperateConvertLINETransferDatabase;
            MergeOperate = EnumOperateType_Transfer.OperateMergingDatabase;
            DatabaseOperate = EnumOperateType_Transfer.OperationRestoringPackageWhatsApp;
            RestoreOperate = EnumOperateType_Transfer.RestoreDatabaFilesToAndroid;
        }
    }
}
