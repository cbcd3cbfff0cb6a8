/*
 * Shows a dialog whose text block renders the BBCode string given to the constructor.
 */
using System.Windows;

namespace iCareFone4SocialApp.Views.Dialogs
{
    /// <summary>
    /// CltiOSUnlockTipsView.xaml 的交互逻辑
    /// </summary>
    public partial class CltiOSUnlockTipsView : ViewsBase
    {
        public CltiOSUnlockTipsView(string _str)
        {
            InitializeComponent();
            unlockTrust.BBCode = _str;
        }
    }
}
