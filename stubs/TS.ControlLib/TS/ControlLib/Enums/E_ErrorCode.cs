// Stand-in for the maker's TS.ControlLib.Enums.E_ErrorCode (not published): result codes the
// encrypted-backup views compare against.
namespace TS.ControlLib.Enums
{
    public enum E_ErrorCode
    {
        Succeed_Code0 = 0,
        Failed_Code100012 = 100012,
    }
}
