// Stand-in for the maker's TS.Foundation.Data.Contact.DateInfoWrapper (not published): one entry of a contact.
namespace TS.Foundation.Data.Contact
{
    public class DateInfoWrapper
    {
        public string Date { get; set; }

        public string Label { get; set; }

        public string Type { get; set; }
    }
}
