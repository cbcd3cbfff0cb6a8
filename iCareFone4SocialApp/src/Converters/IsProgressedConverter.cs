/*
 * Compares an item container's position with a step index. The ContentControl comes as the first
 * binding value and a boxed int as the second. Earlier positions give Less and the same position
 * gives Equal. Later positions, and input that cannot be used, give None.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;

namespace iCareFone4SocialApp.Converters
{
    public enum EnumCompare
    {
        Less,
        Equal,
        None
    }

    public class IsProgressedConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // values[1] must be a boxed int, so a long or string index fails this test and yields
            // None.
            if (values[0] is ContentControl == false || values[1] is int == false)
            {
                return EnumCompare.None;
            }

            ContentControl currentValue = values[0] as ContentControl;

            int indexValue = (int)values[1];

            ItemsControl parentControl = ItemsControl.ItemsControlFromItemContainer(currentValue);

            if (parentControl == null)
            {
                return EnumCompare.None;
            }

            if (currentValue != null)
            {
                int index = parentControl.ItemContainerGenerator.IndexFromContainer(currentValue);

                if (index == -1)

                    index = parentControl.ItemContainerGenerator.Items.IndexOf(currentValue);

                // With indexValue 2, items 0 and 1 give Less, item 2 gives Equal and item 3 gives
                // None.
                if (index < indexValue)
                {
                    return EnumCompare.Less;
                }
                else if (index == indexValue)
                {
                    return EnumCompare.Equal;
                }
                else
                {
                    return EnumCompare.None;
                }
            }

            return EnumCompare.None;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
