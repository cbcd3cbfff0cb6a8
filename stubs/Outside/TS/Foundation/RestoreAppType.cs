// Stand-in for the maker's TS.Foundation.RestoreAppType (not published): the chat app a run works on.
namespace TS.Foundation
{
    public enum RestoreAppType
    {
        WhatsApp,
        WhatsAppBusiness,
        WhatsAppB,
        WhatsAppPlus,
        GBWhatsApp,
        GBAndroidWABA,
        LINE,
        Line,
        Kik,
        Viber,
        WeChat,
        Facebook
    }
}
