// Stand-in for the maker's TS.ControlLib.Helpers.UIHelper (not published): the names of the WhatsApp flows
// (the view data's TransferType) a step view is shown in.
namespace TS.ControlLib.Helpers
{
    public static class UIHelper
    {
        public const string WABackupAndroid = "WABackupAndroid";
        public const string WAMergeTransfer_AtoiOS = "WAMergeTransfer_AtoiOS";
        public const string WAMergeTransfer_iOStoA = "WAMergeTransfer_iOStoA";
        public const string WATransfer_AtoA = "WATransfer_AtoA";
        public const string WATransfer_AtoiOS = "WATransfer_AtoiOS";
        public const string WATransfer_GBToGBAtoA = "WATransfer_GBToGBAtoA";
    }
}
