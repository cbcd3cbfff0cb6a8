using System.Windows.Controls;

namespace iCareFone.Airplay.Helpers
{
    /// <summary>
    /// Moves the Airplay window's frame between its pages. The window's ViewLoadCommand hands on
    /// the frame; the host sets AirplayView, the page that shows a device's mirroring. Calls come
    /// from the receiver's threads, so each goes to the frame's dispatcher.
    /// </summary>
    public static class NavigationHelper
    {
        public static Frame Frame { get; set; }
        public static object AirplayView { get; set; }

        public static void Navigate(object page)
        {
            Frame?.Dispatcher.Invoke(() => Frame.Navigate(page));
        }

        public static void Back()
        {
            Frame?.Dispatcher.Invoke(() =>
            {
                if (Frame.CanGoBack)
                {
                    Frame.GoBack();
                }
            });
        }
    }
}
