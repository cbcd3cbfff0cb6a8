/*
 * Defines the possible outcomes of the trial dialog, with Unknown as the default.
 */
namespace SystemRepair.Dialogs
{
    public enum RepairTrailDialogResult
    {
        Unknown,
        Register,
        Trail,
        Buy
    }
}
