namespace AirplayLibWrapper
{
	/// <summary>
	/// The receiver's mirroring resolutions (the native enum's values).
	/// </summary>
	public enum DeviceResolution
	{
		AIR_DEVICE_RESOLUTION_720_16_9 = 0
	}
}
