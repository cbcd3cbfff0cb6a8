// Stand-in for the maker's TS.Foundation.Data.Contact.RelatedInfoWrapper (not published): one entry of a contact.
namespace TS.Foundation.Data.Contact
{
    public class RelatedInfoWrapper
    {
        public string Label { get; set; }

        public string Related { get; set; }

        public string Type { get; set; }
    }
}
