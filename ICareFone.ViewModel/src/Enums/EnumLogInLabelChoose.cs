namespace ICareFone.ViewModel.Enums
{
    /// <summary>Analytics label of the sign-in step.</summary>
    public enum EnumLogInLabelChoose
    {
        Pre_GoogleBackup,
        Premium
    }
}
