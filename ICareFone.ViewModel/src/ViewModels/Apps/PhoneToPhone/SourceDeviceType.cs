namespace ICareFone.ViewModel.ViewModels.Apps.PhoneToPhone
{
    /// <summary>
    /// Kind of a phone's own data a whole-phone transfer moves.
    /// </summary>
    public enum SourceDeviceType
    {
        Contacts,
        Messages,
        Calender,
        IntelligentTransferPhotoLibrary,
        IntelligentTransferFileDocument,
        IntelligentTransferFileMedia
    }
}
