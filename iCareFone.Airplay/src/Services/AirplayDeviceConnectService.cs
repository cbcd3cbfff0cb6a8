/*
 * Connects the native AirPlay library to the UI. InitConnection registers this object as both
 * native callback interfaces; the library then calls the TSRaop* methods for connection steps and
 * the Audio_/Video_ methods for media, which are raised as events, with video decoded from H.264
 * to YUV first. CurrentConnectionState is a small state machine: StartConnection moves it to
 * WaitForConnection, TSRaopConnectStart to Connected, and StopConnection back to WaitForConnection
 * or NONE. A 5 s timer drops a connected device whose feedback has stopped for over 15 s, and a 60
 * s timer restarts broadcasting while no device is connected. At most one remote IP is served at a
 * time.
 */
using AirplayLibWrapper;
using iCareFone.Airplay.Helpers;
using iCareFone.Airplay.Modes;
using System;
using System.IO;
using System.Timers;
using Timer = System.Timers.Timer;

namespace iCareFone.Airplay.Services
{
    public class AirplayDeviceConnectService: IAirplayDeviceConnectCallbackWrapper, IRaopCallbackWrapper, IDisposable
    {
        /// <summary>
        /// Native manager that owns broadcasting and the device connections; every start and stop
        /// goes through it.
        /// </summary>
        private readonly TSDeviceConnectManagerWrapper tsDeviceConnectManagerWrapper =
            new TSDeviceConnectManagerWrapper();
        private H264Decoder h264Decoder = new H264Decoder();
        /// <summary>
        /// Liveness check interval. It runs only while a device is connected: it is started in
        /// TSRaopConnectStart and stopped in StopConnection.
        /// </summary>
        private Timer connectionTimer = new Timer(5*1000);
        /// <summary>
        /// Retry interval for broadcasting. It is enabled by every StartConnection and disabled
        /// only in Dispose, so it keeps firing after a failed start.
        /// </summary>
        private Timer broadcastTimer = new Timer(60*1000);
        /// <summary>
        /// The single accepted device. It is null when nothing is connected, set in
        /// TSRaopConnectStart and cleared in StopConnection.
        /// </summary>
        private RemoteConnectionInfo connectionInfo;

        public event EventHandler<RaopDeviceConnectEventArgs> RaopDeviceConnectEvent;
        public event EventHandler<RaopDeviceConnectEventArgs> RaopDeviceDisconnectEvent;
        public event EventHandler<YUVVideoData> VideoDataChangedEvent;
        public event EventHandler<byte[]> PcmDataChangedEvent;
        public event EventHandler<float> VolumeChangedEvent;
        public event EventHandler StoppingEvent;
        public event EventHandler BonjourFailedEvent;

        public string BroadcastName { get; set; }
        public bool IsBroadcastSucceed { get; set; }
        public ConnectionState CurrentConnectionState { get; set; }

        public RemoteConnectionInfo CurrentConnection
        {
            get { return connectionInfo;}
            set { connectionInfo = value; }
        }

        /// <summary>
        /// Call this once, before StartBroadcast. It points native logging at a file in the logs
        /// folder beside the executable, and each call adds another handler to both timers.
        /// </summary>
        public void InitConnection()
        {
            string log_path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs", "iCareFone.log");
            FFmpegBinariesHelper.RegisterFFmpegBinaries();
            tsDeviceConnectManagerWrapper.InitConnected(log_path);
            tsDeviceConnectManagerWrapper.RegisterConnect(this, this);
            connectionTimer.Elapsed += ConnectionTimer_Elapsed;
            broadcastTimer.Elapsed += BroadcastTimer_Elapsed;
            this.CurrentConnectionState = ConnectionState.Initialized;
        }

        /// <summary>
        /// Every 60 s, unless a device is connected, this does a full restart. StopConnection
        /// normally leaves the state at NONE, so StartConnection passes its guard and calls the
        /// native start again.
        /// </summary>
        private void BroadcastTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (this.CurrentConnectionState == ConnectionState.Connected)
            {
                return;
            }

            Module.WriteLogger("Restart connection.");

            StopConnection();
            StartConnection();
        }

        private void StopConnectionTimer()
        {
            if (connectionTimer != null && connectionTimer.Enabled)
            {
                connectionTimer.Enabled = false;
                connectionTimer.Stop();
            }
        }

        /// <summary>
        /// Example: the state is Connected and the last feedback arrived 16 s ago. The state
        /// becomes TimeOut, and StopConnection then takes its full-stop branch, which also stops
        /// broadcasting until the broadcast timer restarts it.
        /// </summary>
        private void ConnectionTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (CurrentConnection != null)
            {
                if ((DateTime.UtcNow - CurrentConnection.LastTime).TotalSeconds > 15 && CurrentConnectionState == ConnectionState.Connected)
                {
                    this.CurrentConnectionState = ConnectionState.TimeOut;
                    Module.WriteLogger("Disconnection due to timeout.");
                    StopConnection();
                }
            }
        }

        /// <summary>
        /// Removing the handler before adding it keeps repeated calls from subscribing the same
        /// handler twice.
        /// </summary>
        public void StartBroadcast(EventHandler<BoardcastEventArgs> eventHandler)
        {
            this.tsDeviceConnectManagerWrapper.BoardcastChangedEvent -= eventHandler;
            this.tsDeviceConnectManagerWrapper.BoardcastChangedEvent += eventHandler;

            StartConnection();
        }

        private void StartConnection()
        {
            // This guard makes repeated starts harmless while already waiting or connected.
            if (this.CurrentConnectionState == ConnectionState.WaitForConnection ||
                this.CurrentConnectionState == ConnectionState.Connected)
            {
                return;
            }
            CurrentConnectionState = ConnectionState.WaitForConnection;
            
            tsDeviceConnectManagerWrapper.SetResolution(DeviceResolution.AIR_DEVICE_RESOLUTION_720_16_9);
            // The timer starts before the native start, so a failed start is retried 60 s later.
            broadcastTimer.Enabled = true;
            broadcastTimer.Start();
            int result = tsDeviceConnectManagerWrapper.StartConncet(this.BroadcastName);
            Module.WriteLogger($"StartConncet result = {result}");
            // A result of -3 is treated as a Bonjour startup failure and reported through
            // BonjourFailedEvent.
            if (result == -3)
            {
                Module.WriteLogger("Start Bonjour server failed.");
                BonjourFailedEvent?.Invoke(this, new EventArgs());
            }
        }

        public void StopBroadcast()
        {
            Module.WriteLogger("Stop broadcast.");

            this.tsDeviceConnectManagerWrapper.StopBroadcast();
        }

        /// <summary>
        /// RemoteID is filled in by the Connected callback, not when the connection is accepted.
        /// </summary>
        public void StopDevice()
        {
            if (CurrentConnection != null)
            {
                Module.WriteLogger("Stop device.");

                this.tsDeviceConnectManagerWrapper.StopDevice(CurrentConnection.RemoteID);
            }
        }

        /// <summary>
        /// These non-RAOP AirPlay callbacks do nothing here; the process and start callbacks always
        /// return false.
        /// </summary>
        public bool TSAirplayConnectProcess()
        {
            return false;
        }

        public bool TSAirplayConnectStart()
        {
            return false;
        }

        public void TSAirplayConnectStop()
        {
            
        }

        /// <summary>
        /// Steps from any IP other than the accepted one return false. Only the feedback step
        /// refreshes LastTime, which is the heartbeat that ConnectionTimer_Elapsed checks. With no
        /// connection, every step returns true.
        /// </summary>
        public bool TSRaopConnectProcess(string remoteIP, string localIP, int step)
        {
            if (CurrentConnection != null)
            {
                if (CurrentConnection.RemoteIP != remoteIP)
                {
                    return false;
                }

                CurrentConnection.Step = (RaopConnectionStep) step;
                if (CurrentConnection.Step == RaopConnectionStep.RAOP_CONNECT_STEP_FEEDBACK)
                {
                    CurrentConnection.LastTime = DateTime.UtcNow;
                }
            }
            
            return true;
        }

        /// <summary>
        /// A device is accepted only in WaitForConnection. A second connect from the same IP while
        /// already Connected also returns false. A rejected call leaves the state and
        /// CurrentConnection unchanged.
        /// </summary>
        public bool TSRaopConnectStart(string remoteIP, string localIP)
        {
            Module.WriteLogger($"Received {remoteIP} connected.");
            if (CurrentConnection != null && CurrentConnection.RemoteIP != remoteIP)
            {
                Module.WriteLogger($"Ignored {remoteIP} connection.");
                return false;
            }

            if (this.CurrentConnectionState == ConnectionState.WaitForConnection)
            {
                this.CurrentConnectionState = ConnectionState.Connected;
                connectionTimer.Enabled = true;
                connectionTimer.Start();
                CurrentConnection = new RemoteConnectionInfo()
                    {LocalIP = localIP, RemoteIP = remoteIP, LastTime = DateTime.UtcNow};
                Module.WriteLogger($"Device {remoteIP} connected.");
                this.RaopDeviceConnectEvent?.Invoke(this,new RaopDeviceConnectEventArgs() {LocalIP = localIP,RemoteIP = remoteIP});
                return true;
            }

            return false;
        }

        /// <summary>
        /// The IP arguments are ignored. RemoteStoped makes StopConnection keep broadcasting and go
        /// straight back to WaitForConnection, so the same device can reconnect without a restart.
        /// </summary>
        public void TSRaopConnectStop(string remoteIP, string localIP)
        {
            if (this.CurrentConnectionState == ConnectionState.Connected)
            {
                this.CurrentConnectionState = ConnectionState.RemoteStoped;
                Module.WriteLogger("Disconnection due to received device disconnect message.");
                StopConnection();
            }
        }

        public void Startup(string remoteName, string remoteDeviceId, string productType)
        {

        }

        /// <summary>
        /// Fills in the ID that StopDevice needs; calls that arrive when nothing is connected are
        /// dropped.
        /// </summary>
        public void Connected(string remoteName, string remoteDeviceId)
        {
            if (CurrentConnection != null)
            {
                CurrentConnection.RemoteID = remoteDeviceId;
                CurrentConnection.RemoteName = remoteName;
            }
        }

        public void Disconnected(string remoteName, string remoteDeviceId)
        {
            
        }

        /// <summary>
        /// The lock is static, so stops from timer threads, native callbacks and Dispose are
        /// serialized across all instances.
        /// </summary>
        private static readonly object _stopLock = new object();

        public void Audio_Process(AirplayPCMData pcmData, string remoteName, string remoteDeviceId)
        {
            this.PcmDataChangedEvent?.Invoke(this, pcmData.Data);
        }

        public void Video_Process(AirplayVideoFrameData h264Data, string remoteName, string remoteDeviceId)
        {
            // Only frames that decode successfully are raised. AirplayViewModel frees each frame's
            // Data with Marshal.FreeHGlobal once it has finished with it.
            if (h264Decoder.Decoder(h264Data, out YUVVideoData yuvData))
            {
                this.VideoDataChangedEvent?.Invoke(this, yuvData);
            }
        }

        public void Audio_Flush(string remoteName, string remoteDeviceId)
        {

        }

        public void Audio_Set_Volume(float volume, string remoteName, string remoteDeviceId)
        {
            VolumeChangedEvent?.Invoke(this, volume);
        }

        public void Audio_Set_Metadata()
        {

        }

        public void Audio_Set_Coverart()
        {

        }

        public void Audio_Remote_Control_ID()
        {

        }

        public void Audio_Set_Progress()
        {

        }
        
        /// <summary>
        /// StoppingEvent is raised before the state changes, so subscribers stop media first. The
        /// disconnect event is raised only when a device was connected, and it carries that
        /// device's IPs before CurrentConnection is cleared.
        /// </summary>
        public void StopConnection()
        {
            lock(_stopLock)
            {
                Module.WriteLogger("Stopping connection.");
                StoppingEvent?.Invoke(this, new EventArgs());
                if (CurrentConnectionState == ConnectionState.RemoteStoped)
                {
                    CurrentConnectionState = ConnectionState.WaitForConnection;
                }
                else
                {
                    CurrentConnectionState = ConnectionState.NONE;
                    Module.WriteLogger("Stop device connection.");
                    tsDeviceConnectManagerWrapper.StopConnect();
                    Module.WriteLogger("Stop broadcast.");
                    tsDeviceConnectManagerWrapper.StopBroadcast();
                }

                StopConnectionTimer();
                if (CurrentConnection != null)
                {
                    this.RaopDeviceDisconnectEvent?.Invoke(this,
                    new RaopDeviceConnectEventArgs() { LocalIP = CurrentConnection?.LocalIP, RemoteIP = CurrentConnection?.RemoteIP });
                    CurrentConnection = null;
                }
                Module.WriteLogger("Connection stopped.");
            }
        }

        /// <summary>
        /// UserCanceled sends StopConnection down its full-stop branch. The broadcast timer is
        /// disabled first so it cannot start broadcasting again afterwards.
        /// </summary>
        public void Dispose()
        {
            this.CurrentConnectionState = ConnectionState.UserCanceled;
            Module.WriteLogger("Disconnection due to window closed.");
            broadcastTimer.Enabled = false;
            broadcastTimer.Stop();
            StopConnection();
        }
    }

}
