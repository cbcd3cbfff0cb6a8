// Stand-in for the maker's TS.Foundation.Data.Contact.PhoneNumberInfoWrapper (not published): one entry of a contact.
namespace TS.Foundation.Data.Contact
{
    public class PhoneNumberInfoWrapper
    {
        public string Label { get; set; }

        public string Number { get; set; }

        public string Type { get; set; }
    }
}
