// Stand-in for the maker's TS.ControlLib.Helpers.AttachedHelper (not published): attached values the
// maker's control templates read (watermark text, icon brush, title visibility, …); here they are kept
// on the element.
using System.Windows;
using System.Windows.Media;

namespace TS.ControlLib.Helpers
{
    /// <summary>
    /// Registers attached properties with no change callbacks, so the setters and getters only
    /// store and read values on the element. SetTextWatermark writes the same Text property as
    /// SetText, and SetBoolValue can also be called as an extension method.
    /// </summary>
    public static class AttachedHelper
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.RegisterAttached(
            "Text", typeof(string), typeof(AttachedHelper), new PropertyMetadata(null));

        public static readonly DependencyProperty IconBrushProperty = DependencyProperty.RegisterAttached(
            "IconBrush", typeof(Brush), typeof(AttachedHelper), new PropertyMetadata(null));

        public static readonly DependencyProperty VisibilityProperty = DependencyProperty.RegisterAttached(
            "Visibility", typeof(Visibility), typeof(AttachedHelper), new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty PaddingProperty = DependencyProperty.RegisterAttached(
            "Padding", typeof(Thickness), typeof(AttachedHelper), new PropertyMetadata(new Thickness()));

        public static readonly DependencyProperty BoolValueProperty = DependencyProperty.RegisterAttached(
            "BoolValue", typeof(bool), typeof(AttachedHelper), new PropertyMetadata(false));

        public static readonly DependencyProperty DoubleValueProperty = DependencyProperty.RegisterAttached(
            "DoubleValue", typeof(double), typeof(AttachedHelper), new PropertyMetadata(0d));

        public static void SetText(DependencyObject element, string value)
        {
            element.SetValue(TextProperty, value);
        }

        public static void SetTextWatermark(DependencyObject element, string value)
        {
            element.SetValue(TextProperty, value);
        }

        public static void SetIconBrush(DependencyObject element, Brush value)
        {
            element.SetValue(IconBrushProperty, value);
        }

        public static void SetVisibility(DependencyObject element, Visibility value)
        {
            element.SetValue(VisibilityProperty, value);
        }

        public static void SetPadding(DependencyObject element, Thickness value)
        {
            element.SetValue(PaddingProperty, value);
        }

        public static bool GetBoolValue(DependencyObject element)
        {
            return (bool)element.GetValue(BoolValueProperty);
        }

        public static void SetBoolValue(this DependencyObject element, bool value)
        {
            element.SetValue(BoolValueProperty, value);
        }

        public static double GetDoubleValue(DependencyObject element)
        {
            return (double)element.GetValue(DoubleValueProperty);
        }

        public static void SetDoubleValue(DependencyObject element, double value)
        {
            element.SetValue(DoubleValueProperty, value);
        }
    }
}
