namespace ICareFone.ViewModel.ViewDataItemModels
{
    /// <summary>
    /// A backup file in a Google Drive account; IsSupported when the program can read it.
    /// </summary>
    public class GoogleBackupFileModel : FileModel
    {
        public bool IsSupported { get; set; }
    }
}
