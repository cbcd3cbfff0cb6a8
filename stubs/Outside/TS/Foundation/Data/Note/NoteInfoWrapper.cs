// Stand-in for the maker's TS.Foundation.Data.Note.NoteInfoWrapper (not published): a note in a backup.
using System;

namespace TS.Foundation.Data.Note
{
    public class NoteInfoWrapper
    {
        public DateTime DateCreated { get; set; }
    }
}
