// Stand-in for the maker's TS.ControlLib.Dialogs.TSWindow (not published): a Window whose template
// (Themes/Generic.xaml) shows a title bar with a go-back button, the Tag (e.g. a menu) and a close
// button above the content. Go-back (GoBackCommand, while CanGoback) runs ActGoBack; close asks
// FuncManualCloseResult first.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TS.ControlLib.Dialogs
{
    /// <summary>
    /// A window whose go-back command runs ActGoBack only while CanGoback is true, and whose
    /// template's PART_Close button, if present, closes it unless FuncManualCloseResult returns
    /// false. IsDialog stays true, since nothing in this class changes _isDialog.
    /// </summary>
    public class TSWindow : Window
    {
        public static readonly DependencyProperty ShowGobackProperty = DependencyProperty.Register(
            "ShowGoback", typeof(bool), typeof(TSWindow), new PropertyMetadata(false));

        public static readonly DependencyProperty CanGobackProperty = DependencyProperty.Register(
            "CanGoback", typeof(bool), typeof(TSWindow), new PropertyMetadata(false));

        public static readonly DependencyProperty ShowCloseWindowProperty = DependencyProperty.Register(
            "ShowCloseWindow", typeof(bool), typeof(TSWindow), new PropertyMetadata(true));

        public static readonly RoutedCommand GoBackCommand = new RoutedCommand("GoBack", typeof(TSWindow));

        protected bool _isDialog = true;

        static TSWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TSWindow), new FrameworkPropertyMetadata(typeof(TSWindow)));
        }

        public TSWindow()
        {
            CommandBindings.Add(new CommandBinding(GoBackCommand, (s, e) => ActGoBack?.Invoke(e), (s, e) => e.CanExecute = CanGoback));
        }

        public bool ShowGoback
        {
            get { return (bool)GetValue(ShowGobackProperty); }
            set { SetValue(ShowGobackProperty, value); }
        }

        public bool CanGoback
        {
            get { return (bool)GetValue(CanGobackProperty); }
            set { SetValue(CanGobackProperty, value); }
        }

        public bool ShowCloseWindow
        {
            get { return (bool)GetValue(ShowCloseWindowProperty); }
            set { SetValue(ShowCloseWindowProperty, value); }
        }

        public bool IsDialog
        {
            get { return _isDialog; }
        }

        public Action<ExecutedRoutedEventArgs> ActGoBack { get; set; }

        public Func<bool> FuncManualCloseResult { get; set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (GetTemplateChild("PART_Close") is Button close)
            {
                close.Click += (s, e) =>
                {
                    if (FuncManualCloseResult == null || FuncManualCloseResult())
                    {
                        Close();
                    }
                };
            }
        }
    }
}
