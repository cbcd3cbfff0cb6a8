namespace iCareFone.Airplay.Modes
{
    /// <summary>
    /// The connect service's state; NONE until InitConnection and after a full stop.
    /// </summary>
    public enum ConnectionState
    {
        NONE,
        Initialized,
        WaitForConnection,
        Connected,
        TimeOut,
        RemoteStoped,
        UserCanceled
    }
}
