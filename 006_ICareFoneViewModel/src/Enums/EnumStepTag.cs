namespace ICareFone.ViewModel.Enums
{
    /// <summary>Analytics step tag.</summary>
    public enum EnumStepTag
    {
        Backup_Start
    }
}
