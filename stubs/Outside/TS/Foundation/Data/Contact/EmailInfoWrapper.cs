// Stand-in for the maker's TS.Foundation.Data.Contact.EmailInfoWrapper (not published): one entry of a contact.
namespace TS.Foundation.Data.Contact
{
    public class EmailInfoWrapper
    {
        public string Email { get; set; }

        public string Label { get; set; }

        public string Type { get; set; }
    }
}
