/*
 * Choices a risk dialog can return: cancel, continue restoring or back up.
 */
using System.Windows;
using System.Windows.Controls;

namespace iCareFone4SocialApp.Views.Dialogs
{
    public enum IOS27RiskDialogResult
    {
        Cancel,
        ContinueRestore,
        Backup
    }
}
