/*
 * Generic view model over list data of BackupModel items, adding nothing to ViewModelBase.
 */
using ICareFone.ViewModel.VMDataModels;

namespace ICareFone.ViewModel.ViewModels.Backup
{
    public class BackupListViewModel<T> : ViewModelBase<T> where T : VMDatas.ListItemsVMData<BackupModel>
    {
        public BackupListViewModel()
        { }
    }
}
