/*
 * Compares two bound values for equality to drive an on/off state, and negates the result when the
 * parameter is the string "Inverse". Any other number of values gives false.
 */
using System;
using System.Windows.Data;

namespace iCareFone4SocialApp.Converters
{
    /// <summary>
    /// Endtoend开关逻辑转换。
    /// </summary>
    internal class EndToEndValuesToBoolConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Length == 2)
            {
                string objStr = parameter as string;
                if (objStr == "Inverse")
                {
                    // Equality uses values[0].Equals, so boxed values of different types, such as
                    // int 1 and long 1, count as unequal.
                    return (!values[0].Equals(values[1]));
                }
                else
                {
                    return (values[0].Equals(values[1]));
                }
            }
            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes,
            object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
