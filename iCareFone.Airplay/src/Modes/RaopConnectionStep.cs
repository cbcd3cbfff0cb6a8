namespace iCareFone.Airplay.Modes
{
    /// <summary>
    /// The receiver's RAOP step numbers; a device sends feedback about every 2 s while it mirrors.
    /// </summary>
    public enum RaopConnectionStep
    {
        RAOP_CONNECT_STEP_FEEDBACK = 0
    }
}
