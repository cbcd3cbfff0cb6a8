// Stand-in for the maker's TS.Foundation.Data.Message.MessageContentWrapper (not published): one message of a chat in a backup.
using System;

namespace TS.Foundation.Data.Message
{
    public class MessageContentWrapper
    {
        public string Title { get; set; }

        public string Content { get; set; }

        public MessageContentType ContentTypeFlag { get; set; }

        public MessageType Type { get; set; }

        public DateTime Date { get; set; }
    }
}
