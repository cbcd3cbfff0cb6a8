/*
 * Turns a ChatAccount into display text: its name when that name is not blank, otherwise a
 * localized label built from the account index. Any other value gives an empty string, and
 * conversion back is not supported.
 */
using System;
using ICareFone.ViewModel.ViewDataItemModels;
using TS.ControlLib.Converters;
using System.Globalization;
using iCareFone4SocialApp.Helpers;

namespace iCareFone4SocialApp.Converters
{
    public class AccountIndexConverter : ConverterBase
    {

        #region IValueConverter Members

        protected override object ConvertMethod(object value, Type targetType, object parameter, CultureInfo culture)
        {

            if (value is ChatAccount chatAccount)
            {
                if (!string.IsNullOrWhiteSpace(chatAccount.Account_name))
                {
                    return chatAccount.Account_name;
                }
                else
                {
                    // For unnamed accounts, the resource string serves as the format pattern and
                    // Account_Index is its single argument.
                    return string.Format(AppViewHelper.GetAppResourceStr("view_backup_message_account"), chatAccount.Account_Index);
                }
            }
            return string.Empty;
        }

        protected override object ConvertBackMethod(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
