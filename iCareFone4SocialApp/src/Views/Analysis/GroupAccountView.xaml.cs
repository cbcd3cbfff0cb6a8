/*
 * Displays a title and a block of text, both passed in as strings, in a simple view.
 */
using System.Windows;
using TS.ControlLib;
using TS.ControlLib.Controls;

namespace iCareFone4SocialApp.Views.Analysis
{
    /// <summary>
    /// Interaction logic for GroupAccountView.xaml
    /// </summary>
    public partial class GroupAccountView: ViewsBase
    {
        public GroupAccountView(string Title,string lstInfos)
        {
            InitializeComponent();
            this.txtTitle.Text = Title;
            this.contentText.Text = lstInfos;
        }
    }
}
