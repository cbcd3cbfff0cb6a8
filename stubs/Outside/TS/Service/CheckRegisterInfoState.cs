// Stand-in for the maker's TS.Service.CheckRegisterInfoState (not published): licence check answers.
namespace TS.Service
{
    public enum CheckRegisterInfoState
    {
        Valid,
        Trail,
        ExpiredCode,
        InValidKey,
        NoNetwork,
        NotInCache,
        RegisterOverLimited,
        TimeConflic,
        UnKnowError,
    }
}
