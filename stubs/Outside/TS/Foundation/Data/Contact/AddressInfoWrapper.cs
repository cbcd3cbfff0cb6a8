// Stand-in for the maker's TS.Foundation.Data.Contact.AddressInfoWrapper (not published): one entry of a contact.
namespace TS.Foundation.Data.Contact
{
    public class AddressInfoWrapper
    {
        public string City { get; set; }

        public string Country { get; set; }

        public string CountryCode { get; set; }

        public string Label { get; set; }

        public string PostalCode { get; set; }

        public string State { get; set; }

        public string Street { get; set; }

        public string Type { get; set; }
    }
}
