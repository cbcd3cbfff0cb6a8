namespace AirplayLibWrapper
{
	/// <summary>
	/// One H.264 access unit from the device, copied out of the receiver, with the picture size
	/// the receiver asked for.
	/// </summary>
	public class AirplayVideoFrameData
	{
		public byte[] Data { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
	}
}
