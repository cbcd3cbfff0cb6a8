// Stand-in for the maker's TS.Foundation.Data.Message.MessageType (not published): direction and state of a message.
namespace TS.Foundation.Data.Message
{
    public enum MessageType
    {
        Incoming,
        Outgoing,
        Received,
        Sent,
        Inbox,
        Outbox,
        Draft,
        Failed,
        SendFail,
        send,
        readed,
        unread,
        ready
    }
}
