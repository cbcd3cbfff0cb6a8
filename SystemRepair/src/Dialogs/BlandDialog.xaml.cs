/*
 * Code-behind for a plain ModernWindow dialog whose constructor only loads its XAML-defined
 * content.
 */
using System.Windows;
using System.Windows.Controls;
using TS.UI.Controls;

namespace SystemRepair.Dialogs
{
    /// <summary>
    /// BlandDialog.xaml 的交互逻辑
    /// </summary>
    public partial class BlandDialog : ModernWindow
    {
        public BlandDialog()
        {
            InitializeComponent();
        }
    }
}
