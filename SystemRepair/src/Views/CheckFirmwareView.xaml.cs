using System;

namespace SystemRepair.Views
{
    public partial class CheckFirmwareView
    {
        /// <summary>
        /// The pack URI the frame navigates to for this page.
        /// </summary>
        public static readonly Uri Uri = new Uri("/SystemRepair;component/Views/CheckFirmwareView.xaml", UriKind.Relative);
    }
}
