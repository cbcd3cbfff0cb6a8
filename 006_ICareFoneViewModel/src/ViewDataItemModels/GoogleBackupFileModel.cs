namespace ICareFone.ViewModel.ViewDataItemModels
{
    /// <summary>
    /// A backup file in a Google Drive account; IsSupported is null until it has been checked.
    /// </summary>
    public class GoogleBackupFileModel : FileModel
    {
        public bool? IsSupported { get; set; }
    }
}
