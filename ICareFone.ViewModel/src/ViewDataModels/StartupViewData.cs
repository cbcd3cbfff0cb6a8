using System.Collections.ObjectModel;
using TS.Foundation.Data.Device;

namespace ICareFone.ViewModel.ViewDataModels
{
    /// <summary>
    /// The phones connected now, as the start-up view model keeps them.
    /// </summary>
    public class StartupViewData : ViewDataBase
    {
        public ObservableCollection<IDeviceContextBase> Items { get; } = new ObservableCollection<IDeviceContextBase>();
    }
}
