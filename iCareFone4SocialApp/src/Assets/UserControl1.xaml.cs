/*
 * Code-behind for a user control whose only logic is loading its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace iCareFone4SocialApp.Assets
{
	public partial class UserControl1 : UserControl, IComponentConnector
	{
		public UserControl1()
		{
			InitializeComponent();
		}
	}
}
