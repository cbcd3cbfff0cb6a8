using ICareFone.ViewModel.ViewDataModels;

namespace ICareFone.ViewModel.ViewModels.Analysis
{
    /// <summary>
    /// WhatsApp Business of an Android backup folder: the same msgstore.db and wa.db as WhatsApp.
    /// </summary>
    public class AnalysisWAB_AndroidViewModel<T> : AnalysisWA_AndroidViewModel<T>
        where T : AnalysisViewData, new()
    {
    }
}
