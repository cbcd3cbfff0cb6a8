namespace CommonRegister.Enums
{
    /// <summary>
    /// Result codes: 0 is success, 2000xx are the account server's answers, 1000xx are found here.
    /// </summary>
    public enum EnumResultType
    {
        OK = 0,
        Success = OK,
        EmailError = 200001,
        VertifyCodeError = 200002,
        RegistrationCodeIsInvalid = 200003,
        LoginExpired = 200004,
        InvalidRegistrationCode = 200005,
        NetworkError = 200006,
        DeviceRegisterNumberLimitError = 200015,
        EmailFormatError = 100001,
        NotOnline = 100002,
        OperateCancle = 100003,
        OperateRejected = 100004,
        OtherError = 100005,
        UnknownError = 100006
    }
}
