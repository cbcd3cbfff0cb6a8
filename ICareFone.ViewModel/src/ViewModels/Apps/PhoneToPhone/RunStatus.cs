namespace ICareFone.ViewModel.ViewModels.Apps.PhoneToPhone
{
    /// <summary>
    /// State of a whole-phone transfer, or of one kind of data in it.
    /// </summary>
    public enum RunStatus
    {
        Preparing,
        Running,
        Completed
    }
}
