// Stand-in for the maker's TS.Foundation.Data.Contact.ContactInfoWrapper (not published): a contact on a device.

namespace TS.Foundation.Data.Contact
{
    public class ContactInfoWrapper
    {
        public int ContactID { get; set; }
    }
}
