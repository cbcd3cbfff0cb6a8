namespace AirplayLibWrapper
{
	/// <summary>
	/// One block of PCM audio from the device, copied out of the receiver.
	/// </summary>
	public class AirplayPCMData
	{
		public byte[] Data { get; set; }
	}
}
