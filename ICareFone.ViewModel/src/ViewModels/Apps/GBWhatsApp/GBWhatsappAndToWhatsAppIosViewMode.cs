using ICareFone.ViewModel.ViewDataModels;

namespace ICareFone.ViewModel.ViewModels.Apps.GBWhatsApp
{
    /// <summary>
    /// GBWhatsApp on an Android phone to WhatsApp on an iPhone.
    /// </summary>
    public class GBWhatsappAndToWhatsAppIosViewMode<T> : TransferAndToIosViewMode<T>
        where T : BackupTransferViewData, new()
    {
        protected override string AppId(string deviceId)
        {
            return deviceId == ViewData.DeviceID1 ? SocialAppIds.GBWhatsApp : SocialAppIds.WhatsApp(deviceId);
        }
    }
}
