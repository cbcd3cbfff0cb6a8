/*
 * Shows content in one shared modal window kept in a static field. ShowDialog creates that window,
 * owned by the main window, or reuses the open one. It then sizes the window, swaps in the content
 * and sets the main window's mask flag. Closing the window clears the mask and the field.
 */
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.PhoneHelpers;
using System;
using System.Windows;
using System.Windows.Controls;
using TS.ControlLib.Dialogs;
using TS.ControlLib.Helpers;

namespace iCareFone4SocialApp.Views.Dialogs.PhoneTransfer
{
    /// <summary>
    /// CltWinDialog.xaml 的交互逻辑
    /// </summary>
    public partial class CltWinDialog : TSWindow
    {
        static CltWinDialog _staticWin;

        public CltWinDialog()
        {
            InitializeComponent();
            AppViewHelper.SetFontFamilyForWindow(this);
        }


        public static void ShowDialog(
            ContentControl content, double width = 768, double height = 504, string title = "", bool isShowClose = true,
            ResizeMode resizeMode = ResizeMode.NoResize, Func<bool> funcClickCloseButton =null, bool isShowMask = true, Visibility isShowUnderline = Visibility.Collapsed)
        {
            if (_staticWin == null)
            {
                _staticWin = new CltWinDialog();
                _staticWin.Owner = Application.Current.MainWindow;
                // A closed WPF window cannot be shown again, so the field is cleared and the next
                // call builds a new window.
                _staticWin.Closed += (s, e) =>
                {
                    MaskBehavior.SetIsShow(Application.Current.MainWindow, false);
                    _staticWin = null;
                };
                // Set only on creation; a call that reuses the open window keeps the first
                // callback.
                _staticWin.FuncManualCloseResult = funcClickCloseButton;
            }

            _staticWin.Width = width + _staticWin.Padding.Left + _staticWin.Padding.Right;
            _staticWin.Height = height + _staticWin.Padding.Bottom + _staticWin.Padding.Top;
            var closeAreaHeight = TS.ControlLib.Helpers.AttachedHelper.GetDoubleValue(_staticWin);
            // The content is shorter than the requested height by the window's double attached
            // value: 504 with 40 leaves 464.
            content.Height = height - closeAreaHeight;

            _staticWin.Content = content;
            _staticWin.ShowCloseWindow = isShowClose;
            _staticWin.ResizeMode = resizeMode;
            _staticWin.Title = title;
            _staticWin.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            MaskBehavior.SetIsShow(Application.Current.MainWindow, isShowMask);
            TS.ControlLib.Helpers.AttachedHelper.SetVisibility(_staticWin, isShowUnderline);
            // When the window is already shown, this call only updates it and returns at once;
            // otherwise ShowDialog blocks until the window closes.
            if (!_staticWin.IsLoaded)
            {
                _staticWin.ShowDialog();
                _staticWin = null;
            }

        }

        /// <summary>
        /// 关闭当前模态窗口
        /// </summary>
        public static void CloseCurrentDialog()
        {
            if (_staticWin != null)
            {
                _staticWin.Close();
            }
        }
    }
}
