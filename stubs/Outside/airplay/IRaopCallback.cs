// Stand-in for the native AirPlay receiver's RAOP (mirroring control) callback interface
// (C++, no source): the receiver asks it whether to take a device and tells it each step and the
// end of the connection.
namespace airplay
{
    public interface IRaopCallback
    {
        bool TSRaopConnectStart(string remoteIP, string localIP);
        bool TSRaopConnectProcess(string remoteIP, string localIP, int step);
        void TSRaopConnectStop(string remoteIP, string localIP);
    }
}
