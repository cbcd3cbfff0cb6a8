/*
 * Builds a pack URI to a PNG in the AttachmentDataType folder of iCareFone.View.Common, named by
 * the bound value. For example, "pdf" becomes ".../AttachmentDataType/pdf.png".
 */
using System;
using System.Windows.Data;

namespace iCareFone4SocialApp.Converters
{
    class SplicingStrToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return string.Format("pack://application:,,,/iCareFone.View.Common;component/Assets/images/AttachmentDataType/{0}.png", value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
