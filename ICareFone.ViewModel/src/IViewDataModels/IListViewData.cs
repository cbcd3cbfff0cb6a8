using System.Collections.Generic;

namespace ICareFone.ViewModel.IViewDataModels
{
    /// <summary>
    /// View data that lists items and carries the run's result.
    /// </summary>
    public interface IListViewData<TItem>
    {
        int ResultValue { get; set; }

        List<TItem> Items { get; }
    }
}
