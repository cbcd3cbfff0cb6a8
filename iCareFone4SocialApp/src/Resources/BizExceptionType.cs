using ICareFone.ViewModel;

namespace iCareFone4SocialApp.Resources
{
    /// <summary>
    /// Result codes of a step the user or the phone stopped, which the step views do not mark as failed.
    /// </summary>
    public enum BizExceptionType
    {
        CancelRestore = ConstMsgCode.CoreTransfer_OperationStop,
        CancelBackupWhileTransfering = ConstMsgCode.BackupCancel,
        PermissionDenied = 100002
    }
}
