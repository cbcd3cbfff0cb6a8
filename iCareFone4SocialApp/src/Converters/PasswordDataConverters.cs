/*
 * Maps a count to a bool that is true for 0 or for any value from 8 to 16 inclusive: 0 gives true,
 * 5 gives false, 12 gives true. The object[] overload applies the same 8–16 range to the number of
 * values. It returns true for a null array or on any exception.
 */
using System;
using System.Windows.Data;

namespace iCareFone4SocialApp.Converters
{
    public class PasswordDataConverters : IValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (values != null)
                {
                    bool b = true;
                    if (values.Length >= 8 && values.Length <= 16)
                    {
                        b = true;
                    }
                    else
                    {
                        b = false;
                    }
                    return b;
                }
                return true;
            }
            catch (System.Exception)
            {
                return true;
            }

        }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxing requires a boxed int; any other value type throws InvalidCastException.
            var count = (int)value;
            if (count != 0)
            {
                if (count >= 8 && count <= 16)
                    return true;
                    return false;
            }
            return true;
        }

        /// <summary>
        /// One-way only; converting back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
