using ICareFone.ViewModel.ViewDataModels;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// The Android backup as the 64-bit backup module runs it (GBWhatsApp): the end-to-end transfer's
    /// steps, whose conversion makes the opened data a new listed backup.
    /// </summary>
    public class EndToEndAndroidBackupViewModel<T> : TransferEndToEndAndToIosViewMode<T>
        where T : BackupTransferViewData, new()
    {
        public EndToEndAndroidBackupViewModel()
        {
            ViewData.TransferType = "Backup_EndToEnd_Android";
            FinishAtConvert = true;
        }

        protected override EnumOperateType_Transfer DoneOperation
        {
            get { return EnumOperateType_Transfer.AndroidBackup_Done; }
        }

        protected override int ConvertData()
        {
            return SaveAndroidBackup("Device", ViewData.DeviceName1, ViewData.DeviceName1);
        }
    }
}
