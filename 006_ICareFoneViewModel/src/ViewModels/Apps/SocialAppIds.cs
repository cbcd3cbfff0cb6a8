using ICareFone.ViewModel.Helpers;
using TS.Foundation.Data.Device;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// The id the chat app has on a phone: WhatsApp, WhatsApp Business or LINE, for iOS or Android.
    /// </summary>
    internal static class SocialAppIds
    {
        /// <summary>
        /// Code of a phone without the app; the select views name the phone in their message.
        /// </summary>
        public const int NotInstalled = 100004;

        public static string Of(string deviceId)
        {
            IDeviceContextBase device = DeviceHelper.GetDeviceContext(deviceId);
            if (SocialAppsHelper.IsLine)
            {
                return device != null && device.IsIOSDevice ? "jp.naver.line" : "jp.naver.line.android";
            }
            bool business = SocialAppsHelper.IsWhatsAppBusiness;
            if (device != null && device.IsIOSDevice)
            {
                return business ? "net.whatsapp.WhatsAppSMB" : "net.whatsapp.WhatsApp";
            }
            return business ? "com.whatsapp.w4b" : "com.whatsapp";
        }
    }
}
