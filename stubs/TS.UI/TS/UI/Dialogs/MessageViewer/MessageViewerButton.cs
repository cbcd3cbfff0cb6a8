// Stand-in for the maker's TS.UI.Dialogs.MessageViewer.MessageViewerButton (not published).
namespace TS.UI.Dialogs.MessageViewer
{
    public enum MessageViewerButton
    {
        OK,
        OKCancel,
        YesNo,
    }
}
