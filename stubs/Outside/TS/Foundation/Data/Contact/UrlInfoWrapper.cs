// Stand-in for the maker's TS.Foundation.Data.Contact.UrlInfoWrapper (not published): one entry of a contact.
namespace TS.Foundation.Data.Contact
{
    public class UrlInfoWrapper
    {
        public string Label { get; set; }

        public string Type { get; set; }

        public string Url { get; set; }
    }
}
