using ICareFone.ViewModel.ViewDataModels;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// The Android backup as the 64-bit backup module runs it (GBWhatsApp): the same steps under the
    /// module's operations.
    /// </summary>
    public class EndToEndAndroidBackupViewModel<T> : AndroidBackupViewModel<T>
        where T : BackupTransferViewData, new()
    {
        protected override EnumOperateType_Transfer[] Operations
        {
            get { return new[] { EnumOperateType_Transfer.start_backup_whatsapp, EnumOperateType_Transfer.start_decrypted_wa_data, EnumOperateType_Transfer.start_rebulid_db }; }
        }
    }
}
