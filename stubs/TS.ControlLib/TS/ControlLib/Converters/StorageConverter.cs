// Stand-in for the maker's TS.ControlLib.Converters.StorageConverter (not published): a byte count shown
// as a readable size (TS.Common.Helper.StorageExtension does the work).
using System;
using System.Globalization;
using TS.Common.Helper;

namespace TS.ControlLib.Converters
{
    public class StorageConverter : ConverterBase
    {
        public string FromSizeToStorage(ulong size)
        {
            return size.ToStorage();
        }

        protected override object ConvertMethod(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? string.Empty : FromSizeToStorage(System.Convert.ToUInt64(value));
        }
    }
}
