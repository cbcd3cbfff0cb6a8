/*
 * Callbacks a host implements for one AirPlay receiver. Each session member names the remote
 * device by its name and id. Audio and video arrive as copied PCM blocks and H.264 access units.
 * Flush and volume changes come as separate calls. The channel's Start and Process members return
 * a bool, and Stop does not.
 */
namespace AirplayLibWrapper
{
	/// <summary>
	/// A device's mirroring session (start, audio, video, end) and the AirPlay channel.
	/// </summary>
	public interface IAirplayDeviceConnectCallbackWrapper
	{
		void Startup(string remoteName, string remoteDeviceId, string productType);
		void Connected(string remoteName, string remoteDeviceId);
		void Disconnected(string remoteName, string remoteDeviceId);
		void Audio_Process(AirplayPCMData pcmData, string remoteName, string remoteDeviceId);
		void Video_Process(AirplayVideoFrameData h264Data, string remoteName, string remoteDeviceId);
		void Audio_Flush(string remoteName, string remoteDeviceId);
		void Audio_Set_Volume(float volume, string remoteName, string remoteDeviceId);
		void Audio_Set_Metadata();
		void Audio_Set_Coverart();
		void Audio_Remote_Control_ID();
		void Audio_Set_Progress();
		bool TSAirplayConnectProcess();
		bool TSAirplayConnectStart();
		void TSAirplayConnectStop();
	}
}
