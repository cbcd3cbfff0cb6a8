// Stand-in for the maker's TS.Foundation.Enums.EnumScanType (not published): a category the backup scanner looks for.
namespace TS.Foundation.Enums
{
    public enum EnumScanType
    {
        All,
        AppApplications,
        AppData,
        AppFiles,
        AppPhotos,
        AudioBooks,
        Bookmark,
        Calendar,
        CallHistory,
        Contacts,
        eBooks,
        KIK,
        Line,
        Note,
        PhotoAlbum,
        Photos,
        Reminder,
        SafariHistory,
        SMS,
        Viber,
        VideoMusic,
        Voicemail,
        Voicememo,
        WhatsApp
    }
}
