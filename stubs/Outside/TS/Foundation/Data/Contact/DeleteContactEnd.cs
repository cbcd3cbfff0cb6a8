// Stand-in for the maker's TS.Foundation.Data.Contact.DeleteContactEnd (not published): the counts at the end of a contact deletion.

namespace TS.Foundation.Data.Contact
{
    public class DeleteContactEnd
    {
        public int DeleteSuccess { get; set; }
        public int DeleteFail { get; set; }
    }
}
