using ICareFone.ViewModel.VMDatas;

namespace ICareFone.ViewModel.ViewDataModels
{
    /// <summary>
    /// Base of the program's view data: the run state of VMDataBase.
    /// </summary>
    public class ViewDataBase : VMDataBase
    {
    }
}
