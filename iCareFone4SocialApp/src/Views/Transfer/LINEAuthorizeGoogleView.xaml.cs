/*
 * Code-behind for a view with no logic of its own; its constructor only builds the XAML-defined
 * content.
 */
using System.Windows;
using System.Windows.Controls;

namespace iCareFone4SocialApp.Views.Transfer
{
    /// <summary>
    /// LINEAuthorizeGoogleView.xaml 的交互逻辑
    /// </summary>
    public partial class LINEAuthorizeGoogleView : ViewsBase
    {
        public LINEAuthorizeGoogleView()
        {
            InitializeComponent();
        }
    }
}
