namespace ICareFone.Logic.Common
{
    /// <summary>
    /// State of the companion app on the device, as PhotoManagerBase.GetAppState reads it.
    /// </summary>
    public enum iCareFoneAppMode
    {
        iCareFoneAppNotInstall,
        iCareFoneAppMounted,
        iCareFoneAppNotMounted
    }
}
