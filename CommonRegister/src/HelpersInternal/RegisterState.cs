namespace CommonRegister.HelpersInternal
{
    /// <summary>
    /// What the old register window shows.
    /// </summary>
    public enum RegisterState
    {
        CanRegister,
        RegisterSuccess,
        RegisterOutOffNetWork,
        BlackOrWithOutAccount
    }
}
