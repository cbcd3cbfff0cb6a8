// Stand-in for the maker's TS.Common.Helper.FunctionRegisterState (not published): which features a licence unlocks.
namespace TS.Common.Helper
{
    public enum FunctionRegisterState
    {
        None,
        NoRegisted,
        RegistedAll,
        RegistedOnlyManager,
        RegistedOnlyTransfer
    }
}
