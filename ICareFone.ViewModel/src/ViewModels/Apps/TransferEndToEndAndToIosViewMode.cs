using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewDataModels;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// Android to iPhone for a backup with end-to-end encryption: the same run whose key is the
    /// 64-digit key read off the phone (GenerateWhatsAppKey), with the operations the end-to-end step
    /// helper follows.
    /// </summary>
    public class TransferEndToEndAndToIosViewMode<T> : TransferAndToIosViewMode<T>
        where T : BackupTransferViewData, new()
    {
        public TransferEndToEndAndToIosViewMode()
        {
            BackupOperate = EnumOperateType_Transfer.start_backup_download_zip;
            VerifyOperate = EnumOperateType_Transfer.start_wa_recover1;
            KeyOperate = EnumOperateType_Transfer.start_decrypted_wa_data;
            ConvertOperate = EnumOperateType_Transfer.start_rebulid_db;
            DatabaseOperate = EnumOperateType_Transfer.start_rebulid_db1;
            RestoreOperate = EnumOperateType_Transfer.start_clean_whatsapp;
        }

        /// <summary>
        /// The user has backed the chats up on the Android phone with the 64-digit key: ends the check
        /// step (start_step_5_backup_update; E00020 when the phone is gone), after which the view lists
        /// the phone's backups.
        /// </summary>
        public void CheckBackup()
        {
            RunInBackground(() => RunStep(EnumOperateType_Transfer.start_step_5_backup_update,
                () => string.IsNullOrEmpty(DeviceHelper.GetAndroidSerialNum(ViewData.DeviceID1)) ? (int)EnumErrorType.E00020 : 0));
        }
    }
}
