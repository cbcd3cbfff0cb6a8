// Stand-in for the maker's TS.Foundation.Enums.EnumCallbackType (not published): what a backup scanner callback reports.
namespace TS.Foundation.Enums
{
    public enum EnumCallbackType
    {
        OK,
        End,
        ChatBookmarks,
        ChatCalendar,
        ChatCallHistory,
        ChatContacts,
        ChatNotes,
        ChatPhotos,
        ChatReminder,
        ChatSafari,
        ChatSMS,
        ChatVoicemail,
        ChatVoicememos,
        ChatWhatsAppMessages
    }
}
