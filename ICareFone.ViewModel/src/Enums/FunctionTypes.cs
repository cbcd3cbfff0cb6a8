namespace ICareFone.ViewModel.Enums
{
    /// <summary>The function the user chose on the home page.</summary>
    public enum FunctionTypes
    {
        BackUpSocialApp,
        Backup,
        BackupAndView,
        Export,
        Restore,
        RestoreSocialApp,
        Transfer,
        ViewChatHistory
    }
}
