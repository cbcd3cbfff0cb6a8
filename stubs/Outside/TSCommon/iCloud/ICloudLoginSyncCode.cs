// Stand-in for the maker's TSCommon.iCloud.ICloudLoginSyncCode (not published): the answers of the cloud
// sign-in and download SDK (0 = success; the negative ones are the listing failures the views tell apart).
namespace TSCommon.iCloud
{
    public enum ICloudLoginSyncCode
    {
        Success = 0,
        AccountOrPwdError = 1,
        NeedDoubleVerify = 2,
        PubKey1StateError = 3,
        GetPhoneFiller = 4,
        GetPhoneFillerFailed = 5,
        ConnectFailed = -1,
        DisConnect = -2,
        RequestTimeout = -3,
        TooMuchRequest = -4,
        NoData = -5
    }
}
