/*
 * Lowercases the bound value's ToString and passes it as the key to
 * AppViewHelper.GetAppResourceStr; a null value throws NullReferenceException.
 */
using TS.ControlLib.Converters;
using System;
using iCareFone4SocialApp.Helpers;

namespace iCareFone4SocialApp.Converters
{
    public class SourceDeviceTypeLanguageConverter : ConverterBase
    {
        protected override object ConvertMethod(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return AppViewHelper.GetAppResourceStr(value.ToString().ToLower());
        }
    }
}
