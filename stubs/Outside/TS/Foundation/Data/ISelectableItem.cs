// Stand-in for the maker's TS.Foundation.Data.ISelectableItem (not published): an item a list can select.
namespace TS.Foundation.Data
{
    public interface ISelectableItem
    {
        bool IsSelected { get; set; }
    }
}
