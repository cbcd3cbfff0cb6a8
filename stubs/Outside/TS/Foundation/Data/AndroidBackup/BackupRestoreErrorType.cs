// Stand-in for the maker's TS.Foundation.Data.AndroidBackup.BackupRestoreErrorType (not published):
// error codes of an Android backup or restore; no code is named by the callers, so every value
// prints as its number.
namespace TS.Foundation.Data.AndroidBackup
{
    public enum BackupRestoreErrorType
    {
    }
}
