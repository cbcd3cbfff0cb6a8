using ICareFone.ViewModel.ViewDataModels;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// GBWhatsApp from an Android phone to GBWhatsApp on another.
    /// </summary>
    public class GBToGBTransferAndToAndViewMode<T> : TransferAndToAndViewMode<T>
        where T : BackupTransferViewData, new()
    {
        public GBToGBTransferAndToAndViewMode()
        {
            ViewData.TransferType = "WATransfer_GBToGBAtoA";
        }

        protected override string AppId(string deviceId)
        {
            return SocialAppIds.GBWhatsApp;
        }
    }
}
