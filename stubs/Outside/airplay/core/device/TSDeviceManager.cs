// Stand-in for the native AirPlay receiver's airplay::core::device::TSDeviceManager (C++, no
// source): holds the one device session and its callback. Its static members are the device side:
// what an iOS device on the network sends to the receiver that listens on this machine
// (TSCoreManager.Listening); tests and examples drive a session through them.
using System.Runtime.InteropServices;

namespace airplay.core.device
{
    public unsafe struct TSDeviceManager
    {
        /// <summary>
        /// The RAOP step number of a device's periodic feedback (POST /feedback).
        /// </summary>
        public const int RAOP_CONNECT_STEP_FEEDBACK = 0;

        public TSContext* Context;
        private GCHandle callback;
        private GCHandle remoteIP;
        private GCHandle localIP;
        private GCHandle remoteName;
        private GCHandle remoteDeviceId;

        private IDeviceConnectCallback Callback
        {
            get { return (IDeviceConnectCallback)callback.Target; }
        }

        private string Name
        {
            get { return (string)remoteName.Target; }
        }

        private string DeviceId
        {
            get { return (string)remoteDeviceId.Target; }
        }

        public void SetCallback(IDeviceConnectCallback callback)
        {
            TSFactory.Keep(ref this.callback, callback);
        }

        public void StopDevice(string deviceId)
        {
            if (remoteDeviceId.IsAllocated && DeviceId == deviceId)
            {
                StopAll();
            }
        }

        /// <summary>
        /// Ends the session, if any: the RAOP callback hears the connection stop, then the device
        /// callback hears the disconnect.
        /// </summary>
        public void StopAll()
        {
            if (!remoteIP.IsAllocated)
            {
                return;
            }
            string remote = (string)remoteIP.Target;
            string local = (string)localIP.Target;
            string name = Name;
            string deviceId = DeviceId;
            Release(false);
            Context->CoreManager->RaopCallback?.TSRaopConnectStop(remote, local);
            Callback?.Disconnected(name, deviceId);
        }

        public void Release(bool callbackToo = true)
        {
            TSFactory.Keep(ref remoteIP, null);
            TSFactory.Keep(ref localIP, null);
            TSFactory.Keep(ref remoteName, null);
            TSFactory.Keep(ref remoteDeviceId, null);
            if (callbackToo)
            {
                TSFactory.Keep(ref callback, null);
            }
        }

        private static TSDeviceManager* Listening
        {
            get { return TSCoreManager.Listening == null ? null : TSCoreManager.Listening->Context->DeviceManager; }
        }

        private static TSDeviceManager* Session
        {
            get { return Listening != null && Listening->remoteIP.IsAllocated ? Listening : null; }
        }

        /// <summary>
        /// A device asks the listening receiver to mirror; false when none listens or the RAOP
        /// callback refuses it.
        /// </summary>
        public static bool Connect(string remoteIP, string localIP, string remoteName, string remoteDeviceId)
        {
            TSDeviceManager* receiver = Listening;
            IRaopCallback raop = receiver == null ? null : receiver->Context->CoreManager->RaopCallback;
            if (raop == null || !raop.TSRaopConnectStart(remoteIP, localIP))
            {
                return false;
            }
            TSFactory.Keep(ref receiver->remoteIP, remoteIP);
            TSFactory.Keep(ref receiver->localIP, localIP);
            TSFactory.Keep(ref receiver->remoteName, remoteName);
            TSFactory.Keep(ref receiver->remoteDeviceId, remoteDeviceId);
            receiver->Callback?.Connected(remoteName, remoteDeviceId);
            return true;
        }

        /// <summary>
        /// Whether the device still has a session; each call is one feedback step.
        /// </summary>
        public static bool SendFeedback()
        {
            TSDeviceManager* receiver = Session;
            if (receiver == null)
            {
                return false;
            }
            return receiver->Context->CoreManager->RaopCallback.TSRaopConnectProcess(
                (string)receiver->remoteIP.Target, (string)receiver->localIP.Target, RAOP_CONNECT_STEP_FEEDBACK);
        }

        /// <summary>
        /// One H.264 access unit at the resolution the receiver asked for.
        /// </summary>
        public static void SendVideo(byte[] h264)
        {
            TSDeviceManager* receiver = Session;
            if (receiver == null)
            {
                return;
            }
            fixed (byte* data = h264)
            {
                receiver->Callback?.Video_Process(data, h264.Length, receiver->Context->Width, receiver->Context->Height, receiver->Name, receiver->DeviceId);
            }
        }

        public static void SendAudio(byte[] pcm)
        {
            TSDeviceManager* receiver = Session;
            if (receiver == null)
            {
                return;
            }
            fixed (byte* data = pcm)
            {
                receiver->Callback?.Audio_Process(data, pcm.Length, receiver->Name, receiver->DeviceId);
            }
        }

        public static void SetVolume(float volume)
        {
            TSDeviceManager* receiver = Session;
            if (receiver != null)
            {
                receiver->Callback?.Audio_Set_Volume(volume, receiver->Name, receiver->DeviceId);
            }
        }

        /// <summary>
        /// The device stops mirroring.
        /// </summary>
        public static void Disconnect()
        {
            TSDeviceManager* receiver = Listening;
            if (receiver != null)
            {
                receiver->StopAll();
            }
        }
    }
}
