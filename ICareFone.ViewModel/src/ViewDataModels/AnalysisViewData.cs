using System.Collections.Generic;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.ViewDataItemModels;

namespace ICareFone.ViewModel.ViewDataModels
{
    /// <summary>
    /// What the analysis of a chat-app backup found: the accounts and the media per category.
    /// </summary>
    public class AnalysisViewData : ViewDataBase
    {
        public List<ChatAccount> Accounts { get; } = new List<ChatAccount>();

        public Dictionary<BackupAnalysisType, List<ChatMessageBase>> MediaFiles { get; } = new Dictionary<BackupAnalysisType, List<ChatMessageBase>>();
    }
}
