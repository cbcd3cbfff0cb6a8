namespace ICareFone.ViewModel.VMJsonData
{
    /// <summary>
    /// Notes of a scanned backup. The scanner's notes JSON is not known here, so the base
    /// ParseJsonInfo adds no items.
    /// </summary>
    public class NoteParse : DataParseBase
    {
    }
}
