namespace ICareFone.ViewModel
{
    /// <summary>Result codes of an adb command run on an Android device.</summary>
    public enum EnumAdbResult
    {
        Success,
        Need_Root,
        Unknow_ERROR
    }
}
