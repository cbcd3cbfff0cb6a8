// Stand-in for the maker's TS.Foundation.Data.Contact.ImportContactEnd (not published): the counts at the end of a contact import.

namespace TS.Foundation.Data.Contact
{
    public class ImportContactEnd
    {
        public int ImportSuccess { get; set; }
        public int ImportFail { get; set; }
    }
}
