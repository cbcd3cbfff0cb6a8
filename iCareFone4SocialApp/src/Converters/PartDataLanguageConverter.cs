/*
 * Formats the text for key "please_select_the_next_operation_or_give_us_feedback", placing the
 * bound value in its {0} slot; a null value gives empty text there.
 */
using System;
using iCareFone4SocialApp.Helpers;
using System.Resources;
using TS.ControlLib.Converters;

namespace iCareFone4SocialApp.Converters
{
    public class PartDataLanguageConverter : ConverterBase
    {
        protected override object ConvertMethod(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return string.Format(AppViewHelper.GetAppResourceStr("please_select_the_next_operation_or_give_us_feedback"), value);
        }
    }
}
