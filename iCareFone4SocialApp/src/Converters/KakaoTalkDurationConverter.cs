/*
 * Shows a duration in seconds, given as anything whose text is an integer, as hh:mm:ss. Null
 * becomes an empty string, and text that is not an integer is passed through unchanged.
 */
using System;
using System.Windows.Data;

namespace iCareFone4SocialApp.Converters
{
    public class KakaoTalkDurationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return "";
            }
            string text = value.ToString();
            if (int.TryParse(text, out int seconds))
            {
                // TimeSpan carries the seconds over into minutes and hours, so 3725 gives
                // 01:02:05. The hh format shows only the hours within a day, so 90000 seconds (1
                // day 1 hour) displays as 01:00:00.
                TimeSpan duaration = new TimeSpan(0, 0, seconds);
                text = duaration.ToString(@"hh\:mm\:ss");
            }

            return text;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
