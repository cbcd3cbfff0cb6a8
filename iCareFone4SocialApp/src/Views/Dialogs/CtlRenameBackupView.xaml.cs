/*
 * Dialog content for renaming a backup. The box starts with the current name selected, and the
 * confirm button is enabled only while there is text. Confirming stores a trimmed name of at most
 * 30 characters in NewBackupName and closes; a longer name shows a tip and a red icon brush
 * instead.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TS.ControlLib.Helpers;

namespace iCareFone4SocialApp.Views.Dialogs
{
    /// <summary>
    /// CtlRenameBackupView.xaml 的交互逻辑
    /// </summary>
    public partial class CtlRenameBackupView: ViewsBase
    {
        public CtlRenameBackupView(string name)
        {
            InitializeComponent();
            this.tbName.Text = name;
            this.Loaded += RenameBackup_Loaded;
        }

        /// <summary>
        /// Null unless a name was accepted by the confirm button.
        /// </summary>
        public string NewBackupName { get; set; }

        private void RenameBackup_Loaded(object sender, RoutedEventArgs e)
        {
            tbName.Focus();
            tbName.SelectAll();
        }

        private void TSButton_Click(object sender, RoutedEventArgs e)
        {
            // Each click first clears the previous rejection's tip and colour before checking
            // again.
            tbTip.Visibility = Visibility.Hidden;

            var solidColorBrush = new SolidColorBrush(Color.FromArgb(0x9E, 0xA3, 0xBA, 0x01));
            tbName.SetValue(AttachedHelper.IconBrushProperty, solidColorBrush);

            if (this.tbName.Text.Trim().Length > 30)
            {
                tbTip.Visibility = Visibility.Visible;
                tbName.SetValue(AttachedHelper.IconBrushProperty, Brushes.Red);
                return;
            }

            NewBackupName = this.tbName.Text.Trim();
            CloseParentWindow();
        }

        private void TbName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // This checks the untrimmed length, so whitespace-only text enables the button and is
            // then stored as an empty name.
            btnSure.IsEnabled = this.tbName.Text.Length == 0 ? false : true;
        }
    }
}
