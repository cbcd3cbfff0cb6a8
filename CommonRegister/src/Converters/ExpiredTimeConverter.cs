using System;
using System.Globalization;

namespace CommonRegister.Converters
{
    /// <summary>
    /// Shows a licence expiry (Unix seconds) as a local date; 0 or less means it never expires.
    /// </summary>
    class ExpiredTimeConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            long seconds = System.Convert.ToInt64(value);
            if (seconds <= 0)
            {
                return "Lifetime";
            }
            return DateTimeOffset.FromUnixTimeSeconds(seconds).LocalDateTime.ToString("yyyy-MM-dd");
        }
    }
}
