namespace ICareFone.ViewModel.Enums
{
    /// <summary>Direction of a media transfer.</summary>
    public enum EnumTransferType
    {
        DeviceToITunes,
        ITunesToDevice,
        Transfer2Device
    }
}
