namespace ICareFone.ViewModel.ViewModels.Apps.TransferPhone
{
    /// <summary>
    /// How a whole-phone transfer ended, or why it could not start.
    /// </summary>
    public enum TransferRunnedResult
    {
        None,
        Succeed,
        PartData,
        DeviceDisconnected,
        NeedCloseFindMyiPhone,
        NeedClosediCloud
    }
}
