namespace ICareFone.ViewModel.Enums
{
    /// <summary>Attachment kind the user can include in a transfer.</summary>
    public enum AttachmentDataType
    {
        AnimatedGifs,
        Audio,
        Document,
        Images,
        Message,
        Stickers,
        Video,
        VoiceNotes
    }
}
