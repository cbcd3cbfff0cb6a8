/*
 * Defines the three states of firmware info: querying, normal, or failed.
 */
namespace SystemRepair.ViewModel
{
    public enum FirmwareInfoState
    {
        Querying,
        Normal,
        Failed
    }
}
