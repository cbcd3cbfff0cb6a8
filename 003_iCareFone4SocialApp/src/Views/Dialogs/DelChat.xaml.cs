using System.Windows;
using System.Windows.Controls;
using iCareFone4SocialApp.ViewModels.Transfer;
using iCareFone4SocialApp.ViewModels.Restore;

namespace iCareFone4SocialApp.Views.Dialogs
{
    /// <summary>
    /// Choices the risk dialog can return. Cancel is the default value 0.
    /// </summary>
    public enum IOS27RiskDialogResult
    {
        Cancel,
        ContinueRestore,
        Backup
    }
}
