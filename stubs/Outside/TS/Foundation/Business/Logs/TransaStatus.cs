// Stand-in for the maker's TS.Foundation.Business.Logs.TransaStatus (not published): result codes of a device run
// that the backup and restore helpers tell apart in their usage reports (ReturnHomePage: the run went through;
// the values are guesses, no stand-in answers the others).
namespace TS.Foundation.Business.Logs
{
    public enum TransaStatus
    {
        ReturnHomePage = 0,
        ErrIos13Crc16 = 1001,
        LINE_ConfigureCloudFailed = 1002,
        OpenGooglePagePathFailed = 1003
    }
}
