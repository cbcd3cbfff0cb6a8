// Stand-in for the maker's TS.ControlLib.Enums.EnumCloseOthers (not published): which dialogs
// WindowsHelper.CloseDialogWindows closes.
namespace TS.ControlLib.Enums
{
    public enum EnumCloseOthers
    {
        CloseAndroidDebugAndHelpWindow,
        ITunesAndCommonDialog,
    }
}
