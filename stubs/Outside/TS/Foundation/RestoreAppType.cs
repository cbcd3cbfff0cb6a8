// Stand-in for the maker's TS.Foundation.RestoreAppType (not published): the chat app of an iOS restore.

namespace TS.Foundation
{
    public enum RestoreAppType
    {
        WhatsApp
    }
}
