namespace ICareFone.ViewModel.Enums
{
    /// <summary>The result of a run as VMDataBase.ResultType reads it from ResultValue.</summary>
    public enum EnumResultType
    {
    }
}
