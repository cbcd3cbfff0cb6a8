// Stand-in for the maker's TS.ControlLib.Enums.E_ErrorCode (not published): result codes the
// encrypted-backup views compare RunInfo.Code against (int constants).
namespace TS.ControlLib.Enums
{
    public static class E_ErrorCode
    {
        public const int Succeed_Code0 = 0;
        public const int Failed_Code100012 = 100012;
    }
}
