using ICareFone.ViewModel.ViewDataModels;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// GBWhatsApp on an Android phone to WhatsApp on an iPhone, for an end-to-end encrypted backup.
    /// </summary>
    public class EndToEndGBWAAndToWAiOSViewMode<T> : TransferEndToEndAndToIosViewMode<T>
        where T : BackupTransferViewData, new()
    {
        protected override string AppId(string deviceId)
        {
            return deviceId == ViewData.DeviceID1 ? SocialAppIds.GBWhatsApp : SocialAppIds.WhatsApp(deviceId);
        }
    }
}
