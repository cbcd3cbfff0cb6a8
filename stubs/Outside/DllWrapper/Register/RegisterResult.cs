// Stand-in for DllWrapper.Register.RegisterResult of the maker's native licence library
// RegisterAndLog (not published): the answers of its validity check. 003 names the success
// value Success, 004 names it Succeed; both stand for one value.
namespace DllWrapper.Register
{
    public enum RegisterResult
    {
        Succeed,
        Success = Succeed,
        BlackCode,
        CodeExpired,
        CodeNotInServer,
        ExceedCodeCount,
        ExceedDeviceLimit,
        InvalidCode,
        NetWorkError,
        NoRecordOnSearch
    }
}
