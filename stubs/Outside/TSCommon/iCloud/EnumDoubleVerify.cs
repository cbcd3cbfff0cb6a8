// Stand-in for the maker's TSCommon.iCloud.EnumDoubleVerify (not published): how the two-step sign-in code is sent.
namespace TSCommon.iCloud
{
    public enum EnumDoubleVerify
    {
        TrustedBySmsNumber,
        TrustedByVoiceNumber
    }
}
