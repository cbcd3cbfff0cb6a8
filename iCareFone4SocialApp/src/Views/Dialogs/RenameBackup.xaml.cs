/*
 * Lets the user rename a backup. The box starts with the current name, which is fully selected
 * once the view loads, and the confirm button stays disabled while the box is empty. Confirming
 * first resets the tip and the icon colour. A trimmed name longer than 30 characters shows the tip
 * with a red icon; otherwise the trimmed name goes into NewBackupName and the host window closes.
 */
using iCareFone4SocialApp.ViewDataModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TS.ControlLib.Helpers;

namespace iCareFone4SocialApp.Views.Dialogs
{
    /// <summary>
    /// RenameBackup.xaml 的交互逻辑
    /// </summary>
    public partial class RenameBackup : ViewsBase
    {
        public string NewBackupName { get; set; }
        public RenameBackup(string name)
        {
            InitializeComponent();
            tbName.Text = name;
            this.Loaded += RenameBackup_Loaded;
        }

        private void RenameBackup_Loaded(object sender, RoutedEventArgs e)
        {
            tbName.Focus();
            tbName.SelectAll();
        }

        private void TSButton_Click(object sender, RoutedEventArgs e)
        {
            tbTip.Visibility = Visibility.Hidden;
            var br = new SolidColorBrush(Color.FromRgb(0x9E, 0xA3, 0xBA));
            tbName.SetValue(AttachedHelper.IconBrushProperty, br);
            if (tbName.Text.Trim().Length > 30)
            {
                tbTip.Visibility = Visibility.Visible;
                tbName.SetValue(AttachedHelper.IconBrushProperty, Brushes.Red);
            }
            else { NewBackupName = tbName.Text.Trim(); CloseParentWindow(); }
        }

        private void TbName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The untrimmed length counts here, so spaces alone enable the button.
            btnSure.IsEnabled = tbName.Text.Length == 0 ? false : true;
        }
    }
}
