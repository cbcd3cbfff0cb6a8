// Stand-in for the maker's TS.Foundation.Data.Contact.GroupInfoWrapper (not published): a contact group on a device.

namespace TS.Foundation.Data.Contact
{
    public class GroupInfoWrapper
    {
        public int GroupID { get; set; }
        public string Name { get; set; }
    }
}
