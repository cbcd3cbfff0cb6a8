// Stand-in for the maker's TS.Foundation.Data.Restore.RestoreOptionType (not published): a data category of a backup.

namespace TS.Foundation.Data.Restore
{
    public enum RestoreOptionType
    {
        None,
        Contacts,
        Messages,
        CallHistory,
        Notes,
        Calendar,
        Reminder,
        Bookmark,
        SafariHistory,
        Photos,
        VoiceMails,
        Voicememo,
        WhatsApp
    }
}
