/*
 * Builds the guide image for the end-to-end setting from four bound values, used in order as the
 * type, app, language and step-number path segments under the EndToEnd64BitGuide pack resource
 * folder. Any other count of values gives the image for the default segments. Any exception during
 * the build is logged and also falls back to the default image.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using TS.Common.Helper;

namespace iCareFone4SocialApp.Converters
{
    /// <summary>
    /// 多个参数共同决定一张图片
    /// </summary>
    public class EndToEndValuesToImageConverter: IMultiValueConverter
    {
        /// <summary>
        /// These defaults form the fallback image path EndToEndOff/WhatsApp/en-US/1.png under the
        /// guide folder.
        /// </summary>
        readonly string defaultEndToEndType = "EndToEndOff";
        readonly string defaultAppName = "WhatsApp";
        readonly string defaultLanguageFlag = "en-US";
        readonly string defaultNumber = "1";

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (values.Length == 4)
                {
                    string endtoendtype = string.IsNullOrWhiteSpace(values[0].ToString()) ? defaultEndToEndType : values[0].ToString();
                    string appname = string.IsNullOrWhiteSpace(values[0].ToString()) ? defaultAppName : values[1].ToString();
                    string lanageflag = string.IsNullOrWhiteSpace(values[0].ToString()) ? defaultLanguageFlag : values[2].ToString();
                    string number = string.IsNullOrWhiteSpace(values[0].ToString()) ? defaultNumber : values[3].ToString();

                    // Example: the values EndToEndOn, WhatsApp, en-US and 2 map to
                    // .../EndToEnd64BitGuide/EndToEndOn/WhatsApp/en-US/2.png. A null value here
                    // throws on ToString and lands in the catch below.
                    return new BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/EndToEnd64BitGuide/" + endtoendtype + "/" + appname + "/" + lanageflag + "/" + number + ".png", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    return new BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/EndToEnd64BitGuide/" + defaultEndToEndType + "/" + defaultAppName + "/" + defaultLanguageFlag + "/" + defaultNumber + ".png", UriKind.RelativeOrAbsolute));
                }
            }
            catch(Exception ex)
            {
                // The error is logged, and the default image is returned so the binding still
                // receives a picture.
                LogHelper.Error(ex);
                return new BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/EndToEnd64BitGuide/" + defaultEndToEndType + "/" + defaultAppName + "/" + defaultLanguageFlag + "/" + defaultNumber + ".png", UriKind.RelativeOrAbsolute));
            }
  
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
