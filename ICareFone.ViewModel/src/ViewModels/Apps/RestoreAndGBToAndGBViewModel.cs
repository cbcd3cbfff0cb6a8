using ICareFone.ViewModel.ViewDataModels;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// Restores a GBWhatsApp backup to GBWhatsApp on an Android phone.
    /// </summary>
    public class RestoreAndGBToAndGBViewModel<T> : RestoreAndToAndViewModel<T>
        where T : BackupTransferViewData, new()
    {
        public RestoreAndGBToAndGBViewModel()
        {
            ViewData.TransferType = "Restore_GBtoGBAtoA";
        }

        protected override string AppId(string deviceId)
        {
            return SocialAppIds.GBWhatsApp;
        }
    }
}
