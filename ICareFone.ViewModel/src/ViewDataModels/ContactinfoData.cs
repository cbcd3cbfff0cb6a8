using TS.Foundation.Data;

namespace ICareFone.ViewModel.ViewDataModels
{
    /// <summary>
    /// A contact of an analysed account.
    /// </summary>
    public class ContactinfoData : ISelectableItem
    {
        public string name { get; set; }

        public string phone_number { get; set; }

        public bool IsSelected { get; set; }
    }
}
