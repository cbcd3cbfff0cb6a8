/*
 * Names the step a media view model reports, from backup analysis through media listing,
 * comparison, export or import to completion.
 */
namespace ICareFone.ViewModel.Enums
{
    /// <summary>The operation a 006 view model reports.</summary>
    public enum EnumViewModelOperateType
    {
        AnalysisBackup,
        AnalysisBackupDataType,
        AnalysisBackupProgress,
        CompareAllMediaTypes,
        CompareMediaType,
        Completed,
        ExportAllToItunes,
        ExportToItunes,
        GetDeviceMedias,
        GetITunesMedias,
        ImportAllToDevice,
        ImportToDevice
    }
}
