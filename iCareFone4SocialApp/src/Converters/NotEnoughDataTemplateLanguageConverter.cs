/*
 * Parses the bound value as a ulong size and passes it through StorageConverter.FromSizeToStorage.
 * The result fills the {0} slot of the text for key "please_clear_the_space_and_try_again".
 */
using TS.ControlLib.Converters;
using System;
using iCareFone4SocialApp.Helpers;
using System.Resources;

namespace iCareFone4SocialApp.Converters
{
    public class NotEnoughDataTemplateLanguageConverter : ConverterBase
    {
        protected override object ConvertMethod(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ulong _freesize;
            // A value that does not parse as a ulong, such as "-5" or "1.5", leaves _freesize at
            // 0.
            ulong.TryParse(value.ToString(), out _freesize);
            string source = AppViewHelper.GetAppResourceStr("please_clear_the_space_and_try_again");
            StorageConverter converter = new StorageConverter();
            return string.Format(source, converter.FromSizeToStorage(_freesize));
        }
    }
}
