using ICareFone.ViewModel.ViewDataModels;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// Backs WhatsApp (Business, GB) of an Android phone (device 1) up to this computer, as the Android
    /// to iPhone transfer begins: StartRun copies the app's data and the encrypted backup the user
    /// picked, the key views open it, and StartConvertData makes the data a new listed backup.
    /// </summary>
    public class AndroidBackupViewModel<T> : TransferAndToIosViewMode<T>
        where T : BackupTransferViewData, new()
    {
        public AndroidBackupViewModel()
        {
            ViewData.TransferType = "Backup_Android";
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
