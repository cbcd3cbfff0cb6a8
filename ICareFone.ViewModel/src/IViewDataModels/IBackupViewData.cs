namespace ICareFone.ViewModel.IViewDataModels
{
    /// <summary>
    /// View data of a run that writes a backup into a temp folder.
    /// </summary>
    public interface IBackupViewData
    {
        string AndroidDecryptfolder { get; }

        string IOSBackupfolder { get; }
    }
}
