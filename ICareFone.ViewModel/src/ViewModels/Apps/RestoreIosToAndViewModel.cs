using ICareFone.ViewModel.ViewDataModels;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// Restores an iPhone backup to an Android phone: the Android restore with the backup converted.
    /// </summary>
    public class RestoreIosToAndViewModel<T> : RestoreAndToAndViewModel<T>
        where T : BackupTransferViewData, new()
    {
        public RestoreIosToAndViewModel()
        {
            ViewData.TransferType = "Restore_iOStoA";
        }
    }
}
