// Stand-in for the maker's TS.Foundation.Message.Contact.ImportContactMessage (not published): progress of a contact import; Current counts from 0.

namespace TS.Foundation.Message.Contact
{
    public class ImportContactMessage
    {
        public int Current { get; set; }
        public int Total { get; set; }
    }
}
