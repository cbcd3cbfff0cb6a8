// Stand-in for the maker's TS.Foundation.Data.AndroidBackup.AppType (not published): the chat app of an Android restore.

namespace TS.Foundation.Data.AndroidBackup
{
    public enum AppType
    {
        WhatsApp
    }
}
