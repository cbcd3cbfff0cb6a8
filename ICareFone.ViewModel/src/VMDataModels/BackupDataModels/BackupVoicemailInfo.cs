/*
 * A voicemail item that reuses every message-thread display property unchanged.
 */
using TS.Foundation.Data.Message;
using TS.Foundation.Helper;

namespace ICareFone.ViewModel.VMDataModels.BackupDataModels
{
    public class BackupVoicemailInfo : BackupMessageInfo
    {
    }
}
