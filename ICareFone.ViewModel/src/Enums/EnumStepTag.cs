namespace ICareFone.ViewModel.Enums
{
    /// <summary>Analytics step names (the views hand them to OnStepCompleted as the step's name).</summary>
    public static class EnumStepTag
    {
        public const string Backup_Start = "Backup_Start";
    }
}
