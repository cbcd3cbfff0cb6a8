/*
 * Hosts a swappable animation view in the cp content presenter and toggles the spNote panel.
 */
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.ViewDataModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace iCareFone4SocialApp.Views.Transfer
{
    /// <summary>
    /// RunningView.xaml 的交互逻辑
    /// </summary>
    public partial class RunningView : ViewsBase
    {
        public RunningView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Replaces any previous content of cp with the given view.
        /// </summary>
        public void ChangeAnimationView(ViewsBase view)
        {
            cp.Content = view;
        }

        public void ShowNote(bool isShow)
        {
            spNote.Visibility = isShow ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
