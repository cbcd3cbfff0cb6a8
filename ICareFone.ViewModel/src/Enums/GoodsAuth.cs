namespace ICareFone.ViewModel.Enums
{
    /// <summary>Authorisation a goods item grants.</summary>
    public enum GoodsAuth
    {
        BackupAllInLimitTime,
        BackupAllInUnlimitTime,
        FreeBackupLimit
    }
}
