/*
 * Dialog that collects a 64-character hexadecimal end-to-end key in a row of four-character text
 * boxes and checks it through the injected view model. On load it gathers the text boxes under sp,
 * in order. If the view data already holds an image path and a key, it shows the image and splits
 * the key across the boxes. Typing, pasting, focus movement and the Verify button's enabled state
 * all rely on that ordered list. Verification writes the joined key back to the view data and sets
 * DialogResult: true on success, false when the user chooses to back up again, and null otherwise.
 */
namespace iCareFone4SocialApp.Views.Dialogs
{
    using System;
    using System.Collections.Generic;
    using ICareFone.ViewModel.IViewModel;
    using iCareFone4SocialApp.Helpers;
    using iCareFone4SocialApp.ViewDataModels;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;
    using System.IO;
    using System.Windows.Input;
    using System.Text.RegularExpressions;

    /// <summary>
    /// CtlEndToEndDecryptView.xaml 的交互逻辑
    /// </summary>
    public partial class CtlEndToEndDecryptView : ViewsBase
    {
        private IWhatsappKeyViewModel<TransferViewData> _viewModel;
        /// <summary>
        /// The order of this list is the order in which the key is split into the boxes and joined
        /// back together.
        /// </summary>
        private List<TextBox> _textBoxs = new List<TextBox>();

        public CtlEndToEndDecryptView(IWhatsappKeyViewModel<TransferViewData> viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
            this.DataContext = _viewModel.ViewData;
        }

        /// <summary>
        /// Stays null while the user keeps editing after a failed check; it is only true or false
        /// when this view closes its window itself.
        /// </summary>
        public bool? DialogResult { get; private set; }


        protected override void OnViewLoad()
        {
            GAHelper.ReportGA(this._viewModel.ViewData.TransferType, GAHelper.BP104116); 
            // This must run before LoadUI, because LoadUI fills the boxes from this list.
            _textBoxs = ControlHelper.GetChildObjects<TextBox>(sp, false);
            LoadUI();
        }

        /// <summary>
        /// A missing file yields an empty BitmapImage rather than an exception.
        /// </summary>
        public BitmapImage LoadPngIntoMemory(string filePath)
        {
            if (System.IO.File.Exists(filePath) == false)
            {
                return new BitmapImage();
            }

            using (var ms = new System.IO.FileStream(filePath, FileMode.Open))
            {
                var bmi = new BitmapImage();
                bmi.BeginInit();
                bmi.StreamSource = ms;
                // OnLoad makes EndInit read the whole stream, so the image stays usable after the
                // using block disposes the FileStream.
                bmi.CacheOption = BitmapCacheOption.OnLoad;
                bmi.EndInit();
                return bmi;
            }
        }

        private void LoadUI()
        {
            if (_viewModel!=null&& !string.IsNullOrEmpty(_viewModel.ViewData.AndroidWAEndToEndImagePath)&&!string.IsNullOrEmpty(_viewModel.ViewData.AndroidWAEndToEnd64Key))
            {
                img_64bit.Source = LoadPngIntoMemory(_viewModel.ViewData.AndroidWAEndToEndImagePath);
                for (int i = 0; i < _textBoxs.Count; i++)
                {
                    // Box i gets characters i*4 to i*4+3 of the key; for example, the third box (i
                    // = 2) gets characters 8 to 11.
                    _textBoxs[i].Text = _viewModel.ViewData.AndroidWAEndToEnd64Key.Substring(i*4, 4);
                }
            }

        }
        /// <summary>
        /// Joins the trimmed box texts in list order into a single key string.
        /// </summary>
        private string Get64Key()
        {
            string key = "";
            foreach (var item in _textBoxs)
            {
                key += item.Text.Trim();
            }
            return key;
        }
        /// <summary>
        /// Verify is enabled only when every box holds exactly four characters.
        /// </summary>
        private bool IsVerifyEnabled()
        {
            foreach (var item in _textBoxs)
            {
                if(item.Text.Length!=4)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Setting Text from code, as LoadUI and paste do, also raises this handler, so focus can
        /// move then too.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = sender as TextBox;
            if(btnVerify!=null)
            {
                btnVerify.IsEnabled = IsVerifyEnabled();
            }
            
            // A full group moves focus to the next box and an emptied group moves it back; the
            // Uids of the first and last boxes stop movement at either end.
            if (textBox.Text.Length == 4)
            {
                if(textBox.Uid != "textbox_Last")
                {
                    textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }else if(textBox.Text.Length == 0)
            {
                if (textBox.Uid != "textbox_First")
                {
                    textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                }
            }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            // Selecting all on focus makes typing replace the whole four-character group.
            textBox.SelectAll();
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Blocks Ctrl+C, Ctrl+X and Ctrl+Z only when Control is the sole modifier held.
            if ((Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.C) ||
                (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.X) ||
                (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.Z)
                )
            {
                e.Handled = true;
            }
        }
        private void OnCanPaste(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Paste)
            {
                // Marks paste as always available in the boxes, so OnPasteExecuted decides what a
                // paste does.
                e.CanExecute = true;
                e.Handled = true;
            }
        }

        private void OnPasteExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Paste)
            {
                if (e.OriginalSource is TextBox)
                {
                    if(Clipboard.ContainsText())
                    {
                        var text = Clipboard.GetText();
                        if (string.IsNullOrWhiteSpace(text))
                        {
                            e.Handled = true;
                            return;
                        }
                        // The text must begin with 64 hex digits; otherwise the paste is swallowed
                        // and the boxes stay unchanged.
                        if (Regex.IsMatch(text.ToLower(), "^[A-Fa-f0-9]{64,64}") == false)
                        {
                            e.Handled = true;
                            return;
                        }
                        for (int i = 0; i < _textBoxs.Count; i++)
                        {
                            // The pasted key is split across all boxes at once, whichever box
                            // received the paste.
                            _textBoxs[i].Text = text.Substring(i * 4, 4);
                        }
                        e.Handled = true;
                    }
                }
            }
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Rejects any typed text that is not made only of lowercase hex digits.
            e.Handled = !Regex.IsMatch(e.Text, "^[a-f0-9]+$");
        }

        private void BtnVerify_Click(object sender, RoutedEventArgs e)
        {
            GAHelper.ReportGA(this._viewModel.ViewData.TransferType, GAHelper.BP104117); 
            // The button stays disabled while the check and any failure dialog run, so a second
            // click cannot start another check.
            btnVerify.IsEnabled = false;
            var key = Get64Key();
            _viewModel.ViewData.AndroidWAEndToEnd64Key = key;
            var result = _viewModel.GenerateCheckWhatsAppKey(ICareFone.ViewModel.EnumOperateType_Transfer.GenerateCheckWhatsAppKey, _viewModel.ViewData.AndroidWAEndToEnd64Key);
            if (result.Code == (int)ICareFone.ViewModel.EnumAdbResult.Success)
            {
                this.DialogResult = true;
                CloseParentWindow();
            }
            else
            {
                CtlBackupVerificationFailed backupVerificationFailed = new CtlBackupVerificationFailed();
                var ret = backupVerificationFailed.ShowDialog(Window.GetWindow(this));

                // Re-enter key leaves this dialog open with a null result so the user can correct
                // the boxes.
                if (ret == TS.ControlLib.Enums.EnumMessageButton.OK)
                {
                    GAHelper.ReportGA(this._viewModel.ViewData.TransferType, GAHelper.BP104119);
                    this.DialogResult = null;
                }
                else if (ret == TS.ControlLib.Enums.EnumMessageButton.BackupAgain)
                {
                    GAHelper.ReportGA(this._viewModel.ViewData.TransferType, GAHelper.BP104118);
                    // Back up again closes this dialog with false.
                    this.DialogResult = false;
                    CloseParentWindow();
                }
                else
                {
                    // Closing the failure dialog any other way also keeps this dialog open.
                    this.DialogResult = null;
                }
            }
            // Re-enabled on every path, including after this window has been asked to close.
            btnVerify.IsEnabled = true;
        }
    }
}
