/*
 * Formats the text for key "please_try_again_after_reconnecting_or_give_us_feedback", putting the
 * bound value in its {0} slot; a null value becomes empty text there.
 */
using System;
using iCareFone4SocialApp.Helpers;
using System.Resources;
using TS.ControlLib.Converters;

namespace iCareFone4SocialApp.Converters
{
    public class TransferToTargetDisconnectedLanguageConverter: ConverterBase
    {
        protected override object ConvertMethod(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return string.Format(AppViewHelper.GetAppResourceStr("please_try_again_after_reconnecting_or_give_us_feedback"), value);
        }
    }
}
