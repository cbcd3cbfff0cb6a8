// Stand-in for the maker's TS.Foundation.Data.Attachment.AttachmentInfoWrapper (not published): a message attachment in a backup.
using System;

namespace TS.Foundation.Data.Attachment
{
    public class AttachmentInfoWrapper
    {
        public string Name { get; set; }

        public string Path { get; set; }

        public long Size { get; set; }

        public AttachmentType Type { get; set; }

        public DateTime Date { get; set; }
    }
}
