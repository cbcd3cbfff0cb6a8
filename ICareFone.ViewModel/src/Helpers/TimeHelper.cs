using System;
using System.Globalization;

namespace ICareFone.ViewModel.Helpers
{
    /// <summary>
    /// Converts the times a backup scan reports: Unix timestamps in seconds and date strings.
    /// </summary>
    public static class TimeHelper
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Seconds (or milliseconds) since 1970-01-01 UTC.
        /// </summary>
        public static long DateTimeToTimeStamp(DateTime time, bool isMilliseconds)
        {
            TimeSpan span = time.ToUniversalTime() - UnixEpoch;
            return (long)(isMilliseconds ? span.TotalMilliseconds : span.TotalSeconds);
        }

        /// <summary>
        /// Local time of a Unix timestamp in seconds.
        /// </summary>
        public static DateTime DoubleTimeStampToDateTime(double timeStamp)
        {
            return UnixEpoch.AddSeconds(timeStamp).ToLocalTime();
        }

        /// <summary>
        /// Local time of a Unix timestamp in seconds given as text; MinValue when it is not a number.
        /// </summary>
        public static DateTime StrTimeStampToDatetime(string timeStamp)
        {
            double seconds;
            return double.TryParse(timeStamp, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) ? DoubleTimeStampToDateTime(seconds) : DateTime.MinValue;
        }

        /// <summary>
        /// A date string such as "2024-05-01 10:00:00"; MinValue when it is blank or not a date.
        /// </summary>
        public static DateTime FormatStrToDateTime(string time)
        {
            DateTime result;
            return DateTime.TryParse(time, CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result : DateTime.MinValue;
        }
    }
}
