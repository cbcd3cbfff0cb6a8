// Stand-in for the maker's TS.Foundation.Data.Contact.ContactInfoWrapper (not published): a contact in a backup.
using System.Collections.Generic;

namespace TS.Foundation.Data.Contact
{
    public class ContactInfoWrapper
    {
        public int ContactID { get; set; }

        public string FirstName { get; set; }

        public string MiddleName { get; set; }

        public string LastName { get; set; }

        public string NickName { get; set; }

        public string Prefix { get; set; }

        public string Suffix { get; set; }

        public string Company { get; set; }

        public string Department { get; set; }

        public string Job { get; set; }

        public string Birthday { get; set; }

        public string Note { get; set; }

        public byte[] Headshot { get; set; }

        public List<AddressInfoWrapper> Addresses { get; set; } = new List<AddressInfoWrapper>();

        public List<DateInfoWrapper> Dates { get; set; } = new List<DateInfoWrapper>();

        public List<EmailInfoWrapper> Emails { get; set; } = new List<EmailInfoWrapper>();

        public List<IMInfoWrapper> IMs { get; set; } = new List<IMInfoWrapper>();

        public List<PhoneNumberInfoWrapper> PhoneNumbers { get; set; } = new List<PhoneNumberInfoWrapper>();

        public List<RelatedInfoWrapper> Relateds { get; set; } = new List<RelatedInfoWrapper>();

        public List<UrlInfoWrapper> Urls { get; set; } = new List<UrlInfoWrapper>();
    }
}
