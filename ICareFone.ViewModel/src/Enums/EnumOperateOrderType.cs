namespace ICareFone.ViewModel.Enums
{
    /// <summary>Result of an order operation.</summary>
    public enum EnumOperateOrderType
    {
        Success
    }
}
