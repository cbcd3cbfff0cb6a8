// Stand-in for the maker's TS.Error codes (not published): the results repair calls return.
namespace TS
{
    public enum Error
    {
        NO_ERROR = 0,
        ERROR_UNKNOWN = -1,
        ERROR_REPAIR_FOR_DOWNLOAD_FIRMWARE_ACCESS_DENIED = 5,
    }
}
