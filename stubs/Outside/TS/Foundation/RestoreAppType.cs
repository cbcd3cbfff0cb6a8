// Stand-in for the maker's TS.Foundation.RestoreAppType (not published): the chat app a run works on.
// The callers name WhatsApp Business and LINE by two names each: each pair is one value.
namespace TS.Foundation
{
    public enum RestoreAppType
    {
        WhatsApp,
        WhatsAppBusiness,
        WhatsAppB = WhatsAppBusiness,
        WhatsAppPlus,
        GBWhatsApp,
        GBAndroidWABA,
        LINE,
        Line = LINE,
        Kik,
        Viber,
        WeChat,
        Facebook
    }
}
