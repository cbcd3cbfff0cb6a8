// Stand-in for the maker's TS.Common.Helper.TSErrorCode (not published): result codes of the device layer.
namespace TS.Common.Helper
{
    public static class TSErrorCode
    {
        public const int I_Success = 0;
    }
}
