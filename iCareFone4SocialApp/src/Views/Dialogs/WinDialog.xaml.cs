/*
 * A single shared modal host window. ShowDialog creates one WinDialog owned by the main window, or
 * reuses the one already open, and loads the given content and settings into it. The static
 * _staticWin holds that instance until it closes, and ColseCurrentDialog closes it from anywhere.
 */
using TS.ControlLib.Helpers;
using System.Windows.Shell;
using System;
using System.CodeDom.Compiler;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace iCareFone4SocialApp.Views.Dialogs
{
    public partial class WinDialog : TS.ControlLib.Dialogs.TSWindow
    {
        /// <summary>
        /// Null whenever no dialog is open; both the Closed handler and the end of a modal run
        /// reset it.
        /// </summary>
        private static WinDialog _staticWin;



        public WinDialog()
        {
            this.InitializeComponent();

            Helpers.AppViewHelper.SetFontFamilyForWindow(this);
        }


        public static void ShowDialog(object content, double width = 810, string title = "", bool isShowClose = true, ResizeMode resizeMode = ResizeMode.NoResize, Func<bool> funcClickCloseButton = null,Thickness? contentPadding=null, bool isShowTitleBar = true)
        {
            // A call made while a dialog is open reuses the same window and replaces its content
            // instead of stacking a second dialog; the close callback passed by that later call is
            // ignored.
            if (_staticWin == null)
            {
                _staticWin = new WinDialog
                {
                    Owner = Application.Current.MainWindow
                };

                _staticWin.Closed += (s, e) =>
                {
                    _staticWin = null;
                };

                _staticWin.FuncManualCloseResult = funcClickCloseButton;
            }

            if (contentPadding != null)
            {
                _staticWin.Padding = contentPadding.Value;
            }

            //是否有标题栏
            if (!isShowTitleBar)
            {
                // With no title bar, the attached height and large-title visibility are cleared,
                // and the caption height is set to 0 on a clone of the window chrome instead of on
                // the instance the window already holds.
                AttachedHelper.SetDoubleValue(_staticWin, 0);

                // 隐藏大标题
                AttachedHelper.SetVisibility(_staticWin, Visibility.Collapsed);

                var chrome = WindowChrome.GetWindowChrome(_staticWin);

                if (chrome != null)
                {
                    var clone = (WindowChrome)chrome.Clone();

                    clone.CaptionHeight = 0;

                    WindowChrome.SetWindowChrome(_staticWin, clone);
                }
            }

            // Width is the content width plus horizontal padding; for example, 810 with 20 left
            // and 20 right padding gives 850.
            _staticWin.Width = width + _staticWin.Padding.Left + _staticWin.Padding.Right;
            _staticWin.Content = content;
            _staticWin.ShowCloseWindow = isShowClose;
            _staticWin.ResizeMode = resizeMode;
            _staticWin.Title = title;

            // Only a window that has not loaded yet is shown; a reused, already-open window just
            // takes the new settings, and this call returns at once while the first modal call
            // keeps blocking.
            if (!_staticWin.IsLoaded)
            {
                _staticWin.ShowDialog();
                // Cleared after the modal run returns, matching what the Closed handler does.
                _staticWin = null;
            }

        }

        public static void ColseCurrentDialog()
        {
            if (_staticWin != null)
            {
                _staticWin.Close();
            }
        }
    }
}
