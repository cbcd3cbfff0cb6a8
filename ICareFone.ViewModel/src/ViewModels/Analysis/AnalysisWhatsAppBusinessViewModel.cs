using ICareFone.ViewModel.ViewDataModels;

namespace ICareFone.ViewModel.ViewModels.Analysis
{
    /// <summary>
    /// WhatsApp Business of an iPhone backup: the same databases in the Business app's shared group.
    /// </summary>
    public class AnalysisWhatsAppBusinessViewModel<T> : AnalysisWhatsAppViewModel<T>
        where T : AnalysisViewData, new()
    {
        protected override string Domain
        {
            get { return "AppDomainGroup-group.net.whatsapp.WhatsAppSMB.shared"; }
        }
    }
}
