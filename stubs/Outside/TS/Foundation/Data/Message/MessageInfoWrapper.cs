// Stand-in for the maker's TS.Foundation.Data.Message.MessageInfoWrapper (not published): a chat in a backup.
using System;
using System.Collections.Generic;

namespace TS.Foundation.Data.Message
{
    public class MessageInfoWrapper
    {
        public string Name { get; set; }

        public string Phone { get; set; }

        public string Email { get; set; }

        public string LocalAccount { get; set; }

        public DateTime LastDate { get; set; }

        public List<MessageContentWrapper> Contents { get; set; } = new List<MessageContentWrapper>();

        public object SrcJsonData { get; set; }
    }
}
