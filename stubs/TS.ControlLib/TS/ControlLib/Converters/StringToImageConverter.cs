// Stand-in for the maker's TS.ControlLib.Converters.StringToImageConverter (not published): an image path
// to an ImageSource, the subclass's default image when the path is empty or missing.
using System;
using System.Globalization;
using System.IO;
using System.Windows.Media.Imaging;

namespace TS.ControlLib.Converters
{
    public abstract class StringToImageConverter : ConverterBase
    {
        protected abstract string GetDefaultImage();

        protected override object ConvertMethod(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var path = value as string;
            if (string.IsNullOrEmpty(path) || !path.Contains("://") && !File.Exists(path))
            {
                path = GetDefaultImage();
            }
            return new BitmapImage(new Uri(path, UriKind.RelativeOrAbsolute));
        }
    }
}
