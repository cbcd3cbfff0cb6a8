// Stand-in for the maker's TS.ControlLib.Enums.BackupPasswordRemoveResultEnum (not published): result of
// removing an iTunes backup password.
namespace TS.ControlLib.Enums
{
    public enum BackupPasswordRemoveResultEnum
    {
        ret_OK,
        ret_Password_refuse,
        ret_TL_Error,
    }
}
