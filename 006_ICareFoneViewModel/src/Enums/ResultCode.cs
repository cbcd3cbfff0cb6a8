namespace ICareFone.ViewModel.Enums
{
    /// <summary>Result of a view-model run (0 = success).</summary>
    public enum ResultCode
    {
        Success = 0,
        Succeed = 0,
        ProcessedPartially,
        EverythingFailed,
        InterruptedManually,
        UnknownException
    }
}
