// Stand-in for the maker's TS.Foundation.Data.Message.MessageContentType (not published): kind of a message.
namespace TS.Foundation.Data.Message
{
    public enum MessageContentType
    {
        Text,
        TextMessage,
        Image,
        PictureMessage,
        Video,
        VideoMessage,
        Audio,
        VoiceMessage,
        ContactCardMessageType,
        PdfMessage,
        Msoffice,
        Other,
        OtherType,
        IgnoreUnkownType,
        MessageTypeAll
    }
}
