/*
 * Returns true when the ContentControl in the first binding value is the last entry of its parent
 * ItemsControl, and false for a null control or a missing parent.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;

namespace iCareFone4SocialApp.Converters
{
    public class IsLastItemConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ContentControl currentValue = value[0] as ContentControl;

            ItemsControl parentControl = ItemsControl.ItemsControlFromItemContainer(currentValue);

            bool result = false;

            if (parentControl != null && currentValue != null)
            {
                int index = parentControl.ItemContainerGenerator.IndexFromContainer(currentValue);

                if (index == -1)

                    index = parentControl.ItemContainerGenerator.Items.IndexOf(currentValue);

                // Compares against Items.Count - 1, so with 3 items only index 2 matches; an index
                // still -1 after both lookups matches only when Items is empty.
                result = index == parentControl.Items.Count - 1;
            }

            return result;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture) { return (null); }
    }
}
