/*
 * Registers IsShow, a bool attached property that defaults to false. CltWinDialog sets it on the
 * main window from its isShowMask argument and clears it when the dialog closes.
 */
using System.Windows;

namespace iCareFone4SocialApp.PhoneHelpers
{
    public class MaskBehavior
    {
        public static readonly DependencyProperty IsShowProperty = DependencyProperty.RegisterAttached("IsShow", typeof(bool), typeof(MaskBehavior), new PropertyMetadata(false));
        public static bool GetIsShow(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsShowProperty);
        }
        public static void SetIsShow(DependencyObject obj, bool value)
        {
            obj.SetValue(IsShowProperty, value);
        }
    }
}
