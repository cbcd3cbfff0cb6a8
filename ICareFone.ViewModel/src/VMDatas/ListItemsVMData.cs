/*
 * View data holding a generic item list that starts empty and can only be replaced by this class.
 */
using System.Collections.Generic;
using ICareFone.ViewModel.IViewDataModels;

namespace ICareFone.ViewModel.VMDatas
{
    public class ListItemsVMData<TItem> : VMDataBase, IListViewData<TItem>
    {
        public List<TItem> Items { get; private set; } = new List<TItem>();
    }
}
