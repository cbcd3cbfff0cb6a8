using System;

namespace SystemRepair.Views
{
    public partial class RecoveryModeView
    {
        /// <summary>
        /// The pack URI the frame navigates to for this page.
        /// </summary>
        public static readonly object ViewUri = new Uri("/SystemRepair;component/Views/RecoveryModeView.xaml", UriKind.Relative);
    }
}
