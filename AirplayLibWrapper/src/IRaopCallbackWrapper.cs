namespace AirplayLibWrapper
{
	/// <summary>
	/// The receiver asks whether to take a device (one RAOP connection), then reports each step
	/// and the end of that connection.
	/// </summary>
	public interface IRaopCallbackWrapper
	{
		bool TSRaopConnectStart(string remoteIP, string localIP);
		bool TSRaopConnectProcess(string remoteIP, string localIP, int step);
		void TSRaopConnectStop(string remoteIP, string localIP);
	}
}
