namespace CommonRegister.HelpersInternal
{
    /// <summary>
    /// Whether the background licence check asks to show its prompt.
    /// </summary>
    public enum AutoCheckRgState
    {
        None,
        ShowPrompt
    }
}
