/*
 * Wraps a ContactInfoWrapper and derives display strings from it: a name, the first usable phone
 * number and the first usable email. Name prefers the first and last names joined by FormatToFull.
 * It falls back to the phone number and then the email, and is null when all of these are blank.
 * The Name setter only raises a change notice.
 */
using TS.Foundation.Data;
using TS.Foundation.Data.Contact;
using TS.Foundation.Data.Restore;

namespace ICareFone.ViewModel.VMDataModels
{
    public class ContactModel : DataModelBase<ContactInfoWrapper>
    {
        /// <summary>
        /// 联系人名称
        /// </summary>
        public string Name
        {
            get
            {
                string name = null;
                // One non-blank name part is enough; FormatToFull then drops the blank one, so
                // FirstName "Ann" with a null LastName gives "Ann".
                if (!string.IsNullOrWhiteSpace(DataInfo.FirstName) || !string.IsNullOrWhiteSpace(DataInfo.LastName))
                {
                    name = FormatToFull(DataInfo.FirstName, DataInfo.LastName);
                }
                else
                {
                    if (DataInfo.PhoneNumbers != null && DataInfo.PhoneNumbers.Count > 0)
                    {
                        PhoneNumberInfoWrapper phone = DataInfo.PhoneNumbers.Find(p => !string.IsNullOrWhiteSpace(p.Number));
                        if (phone != null)
                            name = phone.Number;
                    }
                    // The name == null check keeps a phone number that was found ahead of any
                    // email.
                    if (name == null && DataInfo.Emails != null && DataInfo.Emails.Count > 0)
                    {
                        EmailInfoWrapper email = DataInfo.Emails.Find(p => !string.IsNullOrWhiteSpace(p.Email));
                        if (email != null)
                            name = email.Email;
                    }
                }
                return name;
            }
            set { OnPropertyChanged("Name"); }
        }

        /// <summary>
        /// 号码，目前仅限一个号码
        /// </summary>
        public string Number
        {
            get
            {
                string number = null;

                if (DataInfo.PhoneNumbers != null && DataInfo.PhoneNumbers.Count > 0)
                {
                    // Blank numbers are skipped, so with "", " " and "555" stored the result is
                    // "555"; the result is null when none qualify.
                    PhoneNumberInfoWrapper phone = DataInfo.PhoneNumbers.Find(p => !string.IsNullOrWhiteSpace(p.Number));
                    if (phone != null)
                        number = phone.Number;
                }
                return number;
            }
        }

        /// <summary>
        /// 邮箱
        /// </summary>
        public string Email
        {
            get
            {
                string email = null;
                if (DataInfo.Emails != null && DataInfo.Emails.Count > 0)
                {
                    EmailInfoWrapper e = DataInfo.Emails.Find(p => !string.IsNullOrWhiteSpace(p.Email));
                    if (e != null)
                        email = e.Email;
                }
                return email;
            }
        }

        /// <summary>
        /// Joins the ToString of each non-null, non-blank argument with single spaces, in argument
        /// order. It returns null for a null or empty array, or when every argument is blank. For
        /// ("Ann", null, " ", "Lee") the result is "Ann Lee".
        /// </summary>
        public static string FormatToFull(params object[] args)
        {
            string formatted = null;
            if (args != null && args.Length > 0)
            {
                foreach (var arg in args)
                {
                    if (arg != null && !string.IsNullOrWhiteSpace(arg.ToString()))
                    {
                        if (string.IsNullOrWhiteSpace(formatted))
                        {
                            formatted = arg.ToString();
                        }
                        else
                        {
                            formatted += (" " + arg.ToString());
                        }
                    }
                }
            }
            return formatted;
        }
    }
}
