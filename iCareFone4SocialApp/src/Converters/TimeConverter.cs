/*
 * Formats a bound value as display text. A DateTime becomes 24-hour "yyyy-MM-dd HH:mm", null
 * becomes an empty string, and any other value uses ToString. Any exception also yields an empty
 * string.
 */
using System;
using TS.ControlLib.Converters;

namespace iCareFone4SocialApp.Converters
{
    public class TimeConverter : ConverterBase
    {
        protected override object ConvertMethod(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string str = "";
            try
            {
                if (value == null)
                {
                    str = "";
                }
                else if (value is DateTime)
                {
                    DateTime d = (DateTime)value;
                    try
                    {
                        // In a custom format, ":" is replaced by the current culture's time
                        // separator, while "-" stays literal.
                        str = d.ToString("yyyy-MM-dd HH:mm");
                    }
                    catch
                    {
                        str = value.ToString();
                    }
                }
                else
                {
                    str = value.ToString();
                }
            }
            catch
            {
                str = "";
            }
            return str;
        }

        protected override object ConvertBackMethod(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
