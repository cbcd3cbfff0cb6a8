/*
 * Picks which analytics label slot, first or second, a value fills.
 */
namespace ICareFone.ViewModel.Enums
{
    /// <summary>Analytics label field.</summary>
    public enum EnumDataFiledType
    {
        Label1,
        Label2
    }
}
