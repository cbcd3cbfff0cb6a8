/*
 * Returns true when the ContentControl in the first binding value sits at position 0 of its parent
 * ItemsControl, and false when no parent is found.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;

namespace iCareFone4SocialApp.Converters
{
    public class IsFirstItemConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ContentControl currentValue = value[0] as ContentControl;

            ItemsControl parentControl = ItemsControl.ItemsControlFromItemContainer(currentValue);
            bool result = false;

            if (parentControl != null)
            {
                int index = parentControl.ItemContainerGenerator.IndexFromContainer(currentValue);

                // IndexFromContainer gives -1 for a control that is itself an item rather than a
                // generated container, so Items.IndexOf is used to find it instead.
                if (index == -1)

                    index = parentControl.ItemContainerGenerator.Items.IndexOf(currentValue);

                result = index == 0;
            }

            return result;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture) { return (null); }
    }
}
