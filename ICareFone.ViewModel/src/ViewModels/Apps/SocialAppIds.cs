using ICareFone.ViewModel.Helpers;
using TS.Foundation;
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

        public const string GBWhatsApp = "com.gbwhatsapp";

        /// <summary>
        /// GBWhatsApp exists on Android only.
        /// </summary>
        public static string Of(string deviceId)
        {
            IDeviceContextBase device = DeviceHelper.GetDeviceContext(deviceId);
            return Of(device != null && device.IsIOSDevice);
        }

        /// <summary>
        /// The app's id on an iPhone (Kik and Viber too) or on an Android phone.
        /// </summary>
        public static string Of(bool ios)
        {
            if (SocialAppsHelper.IsLine)
            {
                return ios ? "jp.naver.line" : "jp.naver.line.android";
            }
            bool business = SocialAppsHelper.IsWhatsAppBusiness;
            if (ios)
            {
                if (SocialAppsHelper.CurrentAppType == RestoreAppType.Kik || SocialAppsHelper.CurrentAppType == RestoreAppType.Viber)
                {
                    return SocialAppsHelper.CurrentAppType == RestoreAppType.Kik ? "com.kik.chat" : "com.viber";
                }
                return business ? "net.whatsapp.WhatsAppSMB" : "net.whatsapp.WhatsApp";
            }
            return business ? "com.whatsapp.w4b" : SocialAppsHelper.IsGBWhatsApp ? GBWhatsApp : "com.whatsapp";
        }

        /// <summary>
        /// Plain WhatsApp on the phone (the target of a GBWhatsApp transfer).
        /// </summary>
        public static string WhatsApp(string deviceId)
        {
            IDeviceContextBase device = DeviceHelper.GetDeviceContext(deviceId);
            return device != null && device.IsIOSDevice ? "net.whatsapp.WhatsApp" : "com.whatsapp";
        }
    }
}
