/*
 * Categories an analysed backup's items fall into; values run 0 to 12 in listed order.
 */
namespace ICareFone.ViewModel.Enums
{
    /// <summary>Item category of an analysed backup.</summary>
    public enum BackupAnalysisType
    {
        Audio,
        Contact,
        CustomBackup,
        Document,
        File,
        Link,
        LinksType,
        Message,
        OtherApp,
        Photo,
        Sticker,
        Video,
        View
    }
}
