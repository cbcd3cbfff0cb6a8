// Stand-in for the maker's TS.ControlLib.Converters.ConverterBase (not published): an IValueConverter
// whose Convert/ConvertBack hand on to the ConvertMethod/ConvertBackMethod that subclasses override.
using System;
using System.Globalization;
using System.Windows.Data;

namespace TS.ControlLib.Converters
{
    public abstract class ConverterBase : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ConvertMethod(value, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ConvertBackMethod(value, targetType, parameter, culture);
        }

        protected abstract object ConvertMethod(object value, Type targetType, object parameter, CultureInfo culture);

        protected virtual object ConvertBackMethod(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
