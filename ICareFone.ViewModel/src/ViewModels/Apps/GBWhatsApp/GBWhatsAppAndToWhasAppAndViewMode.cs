using ICareFone.ViewModel.ViewDataModels;

namespace ICareFone.ViewModel.ViewModels.Apps.GBWhatsApp
{
    /// <summary>
    /// GBWhatsApp on an Android phone to WhatsApp on another.
    /// </summary>
    public class GBWhatsAppAndToWhasAppAndViewMode<T> : TransferAndToAndViewMode<T>
        where T : BackupTransferViewData, new()
    {
        protected override string AppId(string deviceId)
        {
            return deviceId == ViewData.DeviceID1 ? SocialAppIds.GBWhatsApp : SocialAppIds.WhatsApp(deviceId);
        }
    }
}
