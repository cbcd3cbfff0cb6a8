using System;

namespace SystemRepair.Views
{
    public partial class NormalStartView
    {
        /// <summary>
        /// The pack URI the frame navigates to for this page.
        /// </summary>
        public static readonly Uri Uri = new Uri("/SystemRepair;component/Views/NormalStartView.xaml", UriKind.Relative);
    }
}
