// Stand-in for the maker's TS.UI.Dialogs.MessageViewer.MessageViewerImage (not published).
namespace TS.UI.Dialogs.MessageViewer
{
    public enum MessageViewerImage
    {
        Error,
        Question,
        Warning,
    }
}
