/*
 * Small UI helpers the library's views share, built on ResourceDictionaryHelper's texts and error
 * brush.
 */
using CommonRegister.Helpers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CommonRegister.HelpersInternal
{
    static class ViewHelper
    {
        public static string GetResource(string key)
        {
            // An unknown key comes back as the key itself, never null.
            return ResourceDictionaryHelper.GetText(key);
        }

        public static void ClipCircle(FrameworkElement element)
        {
            // Uses the actual size, so it must run after layout; before that the size is 0 and the
            // clip hides the element.
            double rx = element.ActualWidth / 2, ry = element.ActualHeight / 2;
            element.Clip = new EllipseGeometry(new Point(rx, ry), rx, ry);
        }

        public static void SetFlowDirection(FrameworkElement element, FlowDirection flowDirection)
        {
            element.FlowDirection = flowDirection;
        }

        /// <summary>
        /// Marks a field as wrong (error brush border) or clears the mark.
        /// </summary>
        public static void SetBoolValue(this Control control, bool isError)
        {
            // Without a host error brush the mark is cleared even when isError is true.
            if (isError && ResourceDictionaryHelper.ErrorBrush != null)
            {
                control.BorderBrush = ResourceDictionaryHelper.ErrorBrush;
            }
            else
            {
                control.ClearValue(Control.BorderBrushProperty);
            }
        }
    }
}
