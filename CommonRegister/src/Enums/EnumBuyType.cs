namespace CommonRegister.Enums
{
    /// <summary>
    /// Where a buy request came from.
    /// </summary>
    public enum EnumBuyType
    {
        AccountCenter,
        Logon,
        Register,
        WebBrowser
    }
}
