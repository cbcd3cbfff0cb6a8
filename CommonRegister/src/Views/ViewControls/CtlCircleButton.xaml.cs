/*
 * Keeps the control clipped to a circle. The clip is reapplied every time the size changes, so it
 * always matches the current width and height.
 */
using CommonRegister.HelpersInternal;
using System.Windows;

namespace CommonRegister.Views.ViewControls
{
    /// <summary>
    /// CtlCircleButton.xaml 的交互逻辑
    /// </summary>
    public partial class CtlCircleButton : ViewControlBase
    {
        public CtlCircleButton()
        {
            InitializeComponent();

            // Subscribed in the constructor, so the first layout pass also applies the clip.
            this.SizeChanged += CtlCircleButton_SizeChanged;
        }

        private void CtlCircleButton_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ViewHelper.ClipCircle(this);
        }
    }
}
