// Stand-in for the maker's TS.UI.Dialogs.MessageViewer.MessageViewerResult (not published).
namespace TS.UI.Dialogs.MessageViewer
{
    public enum MessageViewerResult
    {
        None,
        OK,
        Cancel,
        Yes,
        No,
    }
}
