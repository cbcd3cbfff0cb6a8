/*
 * Shows a message with one or two buttons inside a parent dialog, records which button was pressed
 * in DialogResult (true for the right button, false for the left), and then closes that dialog.
 */
using CommonRegister.ViewModels.NewRegister;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
namespace CommonRegister.Views.ViewControls
{
    /// <summary>
    /// MessageBoxView.xaml 的交互逻辑
    /// </summary>
    public partial class MessageBoxView : ViewControlBase
    {
        public MessageBoxView(string msg,string btnRight,string btnLeft="")
        {
            InitializeComponent();
            txtmsg.Text = msg;
            btn1.Content = btnLeft;
            // A null, empty or whitespace left label hides the left button, leaving a
            // single-button box.
            if (string.IsNullOrWhiteSpace(btnLeft))
            {
                btn1.Visibility = Visibility.Collapsed;
            }
            btn2.Content = btnRight;
         
        }

        /// <summary>
        /// Stays null until one of the buttons is clicked.
        /// </summary>
        public Nullable<bool> DialogResult { get; private set; }
      
        protected override void OnViewLoad()
        {
            base.OnViewLoad();
            // Hides the parent's close button while this box is shown.
            this.ParentWindow.ShowCloseWindow = false;
           
        }

    

        private void Btn1_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult =false;
            CloseParentWindow();
        }

        private void Btn2_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult =  true;
            CloseParentWindow();
        }

       
    }
}
