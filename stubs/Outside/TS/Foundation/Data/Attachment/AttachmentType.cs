// Stand-in for the maker's TS.Foundation.Data.Attachment.AttachmentType (not published): kind of a message attachment.
namespace TS.Foundation.Data.Attachment
{
    public enum AttachmentType
    {
        Unknown,
        Image,
        Photo,
        Video,
        Audio,
        Voice,
        TXT,
        Word,
        Excel,
        PPT,
        PDF,
        Other
    }
}
