/*
 * Wraps a string in round brackets for display. Null becomes an empty string, any non-string value
 * passes through unchanged, and conversion back is not supported.
 */
using System;

using TS.Common.Helper;
using System.Windows.Data;
using System.Globalization;

namespace iCareFone4SocialApp.Converters
{
    /// <summary>
    /// 显示用的括号
    /// </summary>
    public class BracketSupplementConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value == null)
                    return "";


                if(value is string str)
                {
                    // Example: "3" becomes "(3)". An empty string becomes "()", because only null
                    // is filtered out above.
                    return "(" + str + ")";
                }
             
                return value;
            }
            catch (Exception)
            {
                return "";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
