namespace ICareFone.ViewModel.Enums
{
    /// <summary>Kind of an authorisation request.</summary>
    public enum AuthJsonType
    {
        ICloudPwd,
        SmsVerificationCodes
    }
}
