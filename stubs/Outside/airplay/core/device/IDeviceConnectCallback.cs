// Stand-in for the native AirPlay receiver's device session callback interface (C++, no source):
// the session's start and end, its H.264 video, PCM audio and volume.
namespace airplay.core.device
{
    public unsafe interface IDeviceConnectCallback
    {
        void Connected(string remoteName, string remoteDeviceId);
        void Disconnected(string remoteName, string remoteDeviceId);
        void Audio_Process(byte* pcm, int length, string remoteName, string remoteDeviceId);
        void Video_Process(byte* h264, int length, int width, int height, string remoteName, string remoteDeviceId);
        void Audio_Set_Volume(float volume, string remoteName, string remoteDeviceId);
    }
}
