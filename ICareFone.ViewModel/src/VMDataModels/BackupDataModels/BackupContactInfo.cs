/*
 * A selectable contact item that derives its display strings from the wrapped contact. Name
 * prefers the joined first and last name, then the first non-blank phone number, then the first
 * non-blank email, and otherwise returns an empty string. Number and Email expose those same first
 * non-blank entries, or null when there are none. FormatToFull does the space-joining, and Info
 * must be set before any getter runs.
 */
using TS.Foundation.Data.Book;
using TS.Foundation.Data.Contact;
using TS.Foundation.Helper;

namespace ICareFone.ViewModel.VMDataModels.BackupDataModels
{
    public class BackupContactInfo : SelectableItemBase
    {
        private ContactInfoWrapper _Info;
        public ContactInfoWrapper Info
        {
            get { return _Info; }
            set { _Info = value; OnPropertyChanged("Info"); }
        }

        public string Name
        {
            get
            {
                // One non-blank name part is enough, because FormatToFull drops the blank one:
                // FirstName null and LastName "Lee" gives "Lee".
                if (!string.IsNullOrWhiteSpace(Info.FirstName) ||
                   !string.IsNullOrWhiteSpace(Info.LastName))
                    return FormatToFull(Info.FirstName, Info.LastName);
                else if (Info.PhoneNumbers != null && Info.PhoneNumbers.Count > 0)
                {
                    var number = Info.PhoneNumbers.Find(p => !string.IsNullOrWhiteSpace(p.Number));
                    if (number != null)
                        return number.Number;
                }

                // This is reached both when there is no name and when phone numbers exist but are
                // all blank, so email is the last fallback.
                if (Info.Emails != null && Info.Emails.Count > 0)
                {
                    var email = Info.Emails.Find(p => !string.IsNullOrWhiteSpace(p.Email));
                    if (email != null)
                        return email.Email;
                }

                return string.Empty;
            }
            set { OnPropertyChanged("Name"); }
        }

        public string Number
        {
            get
            {
                string str = null;
                if (Info.PhoneNumbers != null && Info.PhoneNumbers.Count > 0)
                {
                    var number = Info.PhoneNumbers.Find(p => !string.IsNullOrWhiteSpace(p.Number));
                    if (number != null)
                        str = number.Number;
                }
                return str;
            }
        }

        public string Email
        {
            get
            {
                string str = null;
                if (Info.Emails != null && Info.Emails.Count > 0)
                {
                    var email = Info.Emails.Find(p => !string.IsNullOrWhiteSpace(p.Email));
                    if (email != null)
                        str = email.Email;
                }
                return str;
            }
        }

        /// <summary>
        /// Joins the string forms of the non-null, non-blank arguments with single spaces, in
        /// argument order: ("Ann", null, " ", "Lee") gives "Ann Lee". Returns null when args is
        /// null or empty, or when no entry is usable.
        /// </summary>
        public static string FormatToFull(params object[] args)
        {
            string str = null;
            if (args != null && args.Length > 0)
            {
                foreach (var item in args)
                {
                    if (item != null && !string.IsNullOrWhiteSpace(item.ToString()))
                    {
                        if (string.IsNullOrWhiteSpace(str))
                            str = item.ToString();
                        else
                            str = str + " " + item.ToString();
                    }
                }
            }

            return str;
        }
    }
}
