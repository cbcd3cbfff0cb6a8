namespace ICareFone.ViewModel.Enums
{
    /// <summary>Item category of an analysed backup.</summary>
    public enum BackupAnalysisType
    {
        Audio,
        Contact,
        CustomBackup,
        Doc,
        Document,
        File,
        Link,
        LinksType,
        Message,
        Other,
        OtherApp,
        Photo,
        Sticker,
        Video,
        View
    }
}
