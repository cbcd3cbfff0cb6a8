// Stand-in for the maker's TS.ControlLib.Helpers.ApplicationHelper (not published): application-wide
// UI helpers (language resources, right-to-left layout, hit test of a click).
using System.Windows;
using System.Windows.Input;

namespace TS.ControlLib.Helpers
{
    public static class ApplicationHelper
    {
        public static bool IsArab { get; set; }

        public static string GetResourceStr(string key)
        {
            return Application.Current?.TryFindResource(key) as string ?? key;
        }

        public static void ChangeFlowDirection(FrameworkElement element)
        {
            element.FlowDirection = IsArab ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
        }

        public static bool IsMouseDownAtElement(FrameworkElement element, MouseButtonEventArgs e)
        {
            var point = e.GetPosition(element);
            return point.X >= 0 && point.Y >= 0 && point.X <= element.ActualWidth && point.Y <= element.ActualHeight;
        }
    }
}
