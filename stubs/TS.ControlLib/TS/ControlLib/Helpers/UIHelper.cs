// Stand-in for the maker's TS.ControlLib.Helpers.UIHelper (not published): which WhatsApp flow a step
// view is shown in.
namespace TS.ControlLib.Helpers
{
    public enum UIHelper
    {
        WABackupAndroid,
        WAMergeTransfer_AtoiOS,
        WAMergeTransfer_iOStoA,
        WATransfer_AtoA,
        WATransfer_AtoiOS,
        WATransfer_GBToGBAtoA,
    }
}
