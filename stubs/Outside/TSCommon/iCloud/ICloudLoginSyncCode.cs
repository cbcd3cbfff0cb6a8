// Stand-in for the maker's TSCommon.iCloud.ICloudLoginSyncCode (not published): the answer of an iCloud
// sign-in step.
namespace TSCommon.iCloud
{
    public enum ICloudLoginSyncCode
    {
        Success,
        AccountOrPwdError,
        ConnectFailed,
        DisConnect,
        GetPhoneFiller,
        GetPhoneFillerFailed,
        NeedDoubleVerify,
        NoData,
        PubKey1StateError,
        RequestTimeout,
        TooMuchRequest,
    }
}
