/*
 * Formats a number of seconds as a duration, using either a DateTime format string given as the
 * converter parameter or a built-in hours, minutes-with-apostrophe, seconds-with-quote layout.
 */
using ICareFone.ViewModel.Helpers;
using System;
using System.Collections.Concurrent;
using System.Windows;
using TS.Common.Helper;
using TS.ControlLib.Converters;


namespace iCareFone4SocialApp.Converters
{
    public class DurationConverter: ConverterBase
    {
        /// <summary>
        /// 转换，秒数转换为时间长度格式
        /// </summary>
        protected override object ConvertMethod(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return "";
       
            string result = value.ToString();
            // A value that does not parse as an Int32 is shown as its own text, unchanged.
            if (Int32.TryParse(result, out int num))
            {
                int h = num / 3600;
                // Worked example: 3725 gives h = 1, m = (3725 − 3600) / 60 = 2 and s = 5.
                int m = (num - h * 3600) / 60;
                int s = num % 60;

                if (parameter != null)
                {
                    try
                    {
                        // Hours of 24 or more, or any negative part, make this constructor throw,
                        // and the empty catch then falls through to the built-in layout.
                        DateTime time = new DateTime(1, 1, 1, h, m, s);
                        string str = parameter.ToString();
                        return time.ToString(str);
                    }
                    catch { }
                }

                string strHtext = h > 0 ? h.ToString() + " " : string.Empty;
                string strMtext = (m == 0 && h == 0) ? string.Empty : m.ToString() + "' ";
                // Minutes appear whenever hours do, so 3725 reads 1 2' 5", 3605 reads 1 0' 5" and
                // 45 reads 45".
                return string.Format("{0}{1}{2}\"", strHtext, strMtext, s);
            }
            else
            {
                return result;
            }
            
        }

        protected override object ConvertBackMethod(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            #region NotImplementedException
            throw new NotImplementedException();
            #endregion
        }
    }
}
