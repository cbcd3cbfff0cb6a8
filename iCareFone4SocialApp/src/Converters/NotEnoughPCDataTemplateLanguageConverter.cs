/*
 * Formats the text for key "insufficient_space_scan_failed" from AppViewHelper.GetAppResourceStr,
 * placing the bound value in its {0} slot; a null value gives empty text there.
 */
using System;
using iCareFone4SocialApp.Helpers;
using System.Resources;
using TS.ControlLib.Converters;

namespace iCareFone4SocialApp.Converters
{
    public class NotEnoughPCDataTemplateLanguageConverter: ConverterBase
    {
        protected override object ConvertMethod(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return string.Format(AppViewHelper.GetAppResourceStr("insufficient_space_scan_failed"), value);
        }
    }
}
