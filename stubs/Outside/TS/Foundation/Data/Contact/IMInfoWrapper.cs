// Stand-in for the maker's TS.Foundation.Data.Contact.IMInfoWrapper (not published): one entry of a contact.
namespace TS.Foundation.Data.Contact
{
    public class IMInfoWrapper
    {
        public string Label { get; set; }

        public string Service { get; set; }

        public string Type { get; set; }

        public string User { get; set; }
    }
}
