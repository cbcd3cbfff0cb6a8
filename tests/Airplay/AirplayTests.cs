/*
 * Exercises AirplayDeviceConnectService through its broadcast and session life cycle.
 * TSDeviceManager plays the phone side, and TSBonjourManager.Browse shows what is being
 * advertised. The first test goes through the IoC-built window and prepare view models and the
 * static Module events (log lines and the Bonjour-not-running dialog); the other two build the
 * service directly. Each test broadcasts under its own name and checks ConnectionState after each
 * step: WaitForConnection while advertised, Connected during a session, and NONE once stopped.
 * Every test disposes its service in finally; the first also restores the static
 * TSDnsSdManager.ServiceRunning switch and removes its Module.LogEvent handler there.
 */
using System;
using System.Collections.Generic;
using BindingFlags = System.Reflection.BindingFlags;
using System.Runtime.InteropServices;
using System.Threading;
using airplay.core;
using airplay.core.device;
using airplay.core.dnssd;
using AirplayLibWrapper;
using iCareFone.Airplay;
using iCareFone.Airplay.Modes;
using iCareFone.Airplay.Services;
using iCareFone.Airplay.ViewModels;
using TS.MvvmLight.Ioc;
using TS.MvvmLight.Threading;
using Xunit;

namespace Tests.Airplay
{
    /// <summary>
    /// Drives the stand-in receiver as a device would. The receiver listening on this machine is
    /// one, so the tests run one after another (one class).
    /// </summary>
    public class AirplayTests
    {
        [Fact]
        public void Broadcast_StartsUnderItsName_StopsOnClose_AndReportsMissingBonjour()
        {
            // Captures the calling thread's synchronization context; TS.MvvmLight's
            // DispatcherHelper.AsyncRunOnUI throws InvalidOperationException until this has run.
            DispatcherHelper.Initialize();
            Module.AppName = "Tester";
            // SimpleIoc.Default is one container for the whole process, so the guard registers the
            // three types only once, whichever test runs first.
            if (!SimpleIoc.Default.IsRegistered<AirplayDeviceConnectService>())
            {
                SimpleIoc.Default.Register<AirplayDeviceConnectService>();
                SimpleIoc.Default.Register<PrepareViewModel>();
                SimpleIoc.Default.Register<AirplayWindowViewModel>();
            }
            AirplayWindowViewModel window = SimpleIoc.Default.GetInstance<AirplayWindowViewModel>();
            PrepareViewModel prepare = SimpleIoc.Default.GetInstance<PrepareViewModel>();
            AirplayDeviceConnectService service = SimpleIoc.Default.GetInstance<AirplayDeviceConnectService>();
            List<string> log = new List<string>();
            // Log lines are added under a lock, since LogEvent may be raised on a thread other
            // than the test's.
            EventHandler<LogArgs> logged = (s, e) => { lock (log) log.Add(e.Message); };
            Module.LogEvent += logged;
            try
            {
                service.BroadcastName = "Tester-7";
                // The prepare view model's handler gets the broadcast changes; the checks below
                // need the name advertised, the state at WaitForConnection and the BRDCAST_TYPE_ON
                // log line.
                service.StartBroadcast(prepare.TsDeviceConnectManagerWrapper_BoardcastChangedEvent);

                Assert.Contains("Tester-7", TSBonjourManager.Browse());
                Assert.Equal(ConnectionState.WaitForConnection, service.CurrentConnectionState);
                Assert.Contains("AIRPLAY:Broadcast state BRDCAST_TYPE_ON", log);

                // Closing the window must withdraw the advertised name and drop the state to NONE.
                window.WindowClosedCommand.Execute(null);
                Assert.DoesNotContain("Tester-7", TSBonjourManager.Browse());
                Assert.Equal(ConnectionState.NONE, service.CurrentConnectionState);

                // With ServiceRunning false, a new broadcast must raise
                // ShowBenjourSerNotRunningDialogEvent and advertise nothing. The handler is
                // removed right after StartBroadcast, so only a raise before that sets the event,
                // and the 5000 ms wait then returns at once.
                TSDnsSdManager.ServiceRunning = false;
                using ManualResetEventSlim dialog = new ManualResetEventSlim();
                EventHandler shown = (s, e) => dialog.Set();
                Module.ShowBenjourSerNotRunningDialogEvent += shown;
                service.StartBroadcast(prepare.TsDeviceConnectManagerWrapper_BoardcastChangedEvent);
                Module.ShowBenjourSerNotRunningDialogEvent -= shown;

                Assert.True(dialog.Wait(5000));
                Assert.Empty(TSBonjourManager.Browse());
            }
            finally
            {
                // ServiceRunning is static, so it is set back to true even when an assert fails;
                // otherwise broadcasts in the other tests would start with it false.
                TSDnsSdManager.ServiceRunning = true;
                service.Dispose();
                Module.LogEvent -= logged;
            }
        }

        [Fact]
        public void Session_DeliversVideoAudioAndVolume_OneDeviceAtATime_UntilTheDeviceStops()
        {
            // Built directly rather than from SimpleIoc. InitConnection runs before
            // StartBroadcast, and the broadcast callback does nothing.
            AirplayDeviceConnectService service = new AirplayDeviceConnectService { BroadcastName = "Tester-8" };
            service.InitConnection();
            service.StartBroadcast((s, e) => { });
            RaopDeviceConnectEventArgs connected = null;
            RaopDeviceConnectEventArgs disconnected = null;
            YUVVideoData picture = null;
            byte[] pcm = null;
            float volume = 0;
            service.RaopDeviceConnectEvent += (s, e) => connected = e;
            service.RaopDeviceDisconnectEvent += (s, e) => disconnected = e;
            service.VideoDataChangedEvent += (s, e) => picture = e;
            service.PcmDataChangedEvent += (s, e) => pcm = e;
            service.VolumeChangedEvent += (s, e) => volume = e;
            try
            {
                // While device-1 holds the session, a second device's Connect returns false: only
                // one device at a time.
                Assert.True(TSDeviceManager.Connect("127.0.0.2", "127.0.0.1", "Phone", "device-1"));
                Assert.False(TSDeviceManager.Connect("127.0.0.3", "127.0.0.1", "Other", "device-2"));
                // These checks run with no wait, so RaopDeviceConnectEvent must already have been
                // raised when Connect returns.
                Assert.Equal(ConnectionState.Connected, service.CurrentConnectionState);
                Assert.Equal("127.0.0.2", connected.RemoteIP);
                Assert.Equal("device-1", service.CurrentConnection.RemoteID);

                // Three bytes in give a 1280 × 720 frame of 1280*720*2 = 1,843,200 bytes; its
                // first four bytes are 10, 128, 20, 128, the sent bytes interleaved with 128.
                TSDeviceManager.SendVideo(new byte[] { 10, 20, 30 });
                Assert.Equal(1280, picture.Width);
                Assert.Equal(720, picture.Height);
                Assert.Equal(1280 * 720 * 2, picture.Length);
                byte[] pixels = new byte[4];
                Marshal.Copy(picture.Data, pixels, 0, 4);
                // The test frees picture.Data with FreeHGlobal after copying, so the frame buffer
                // has to come from Marshal.AllocHGlobal and is left to the subscriber to free.
                Marshal.FreeHGlobal(picture.Data);
                Assert.Equal(new byte[] { 10, 128, 20, 128 }, pixels);

                // The audio bytes and the volume of -12.5 must reach the subscribers unchanged,
                // before these calls return.
                TSDeviceManager.SendAudio(new byte[] { 1, 2, 3, 4 });
                TSDeviceManager.SetVolume(-12.5f);
                Assert.Equal(new byte[] { 1, 2, 3, 4 }, pcm);
                Assert.Equal(-12.5f, volume);

                // Moving LastTime to DateTime.MinValue makes the next check prove that
                // SendFeedback set it to a UTC time within the last minute.
                service.CurrentConnection.LastTime = DateTime.MinValue;
                Assert.True(TSDeviceManager.SendFeedback());
                Assert.True(DateTime.UtcNow - service.CurrentConnection.LastTime < TimeSpan.FromMinutes(1));

                // When the device leaves on its own, the service goes back to WaitForConnection
                // and keeps the name advertised, so device-2, refused earlier, can now connect.
                TSDeviceManager.Disconnect();
                Assert.Equal(ConnectionState.WaitForConnection, service.CurrentConnectionState);
                Assert.Equal("127.0.0.2", disconnected.RemoteIP);
                Assert.Null(service.CurrentConnection);
                Assert.Contains("Tester-8", TSBonjourManager.Browse());
                Assert.True(TSDeviceManager.Connect("127.0.0.3", "127.0.0.1", "Other", "device-2"));

                // What the view asks when it cannot render: the receiver drops the device.
                service.StopDevice();
                // After StopDevice there is no session, so the device's feedback returns false.
                Assert.Equal(ConnectionState.WaitForConnection, service.CurrentConnectionState);
                Assert.Equal("127.0.0.3", disconnected.RemoteIP);
                Assert.False(TSDeviceManager.SendFeedback());
            }
            finally
            {
                service.Dispose();
            }
        }

        [Fact]
        public void Session_TimesOutWithoutFeedback_BroadcastRestarts_AndUserCancelStopsAll()
        {
            AirplayDeviceConnectService service = new AirplayDeviceConnectService { BroadcastName = "Tester-9" };
            service.InitConnection();
            service.StartBroadcast((s, e) => { });
            using ManualResetEventSlim stopped = new ManualResetEventSlim();
            int disconnects = 0;
            service.RaopDeviceDisconnectEvent += (s, e) =>
            {
                Interlocked.Increment(ref disconnects);
                stopped.Set();
            };
            try
            {
                Assert.True(TSDeviceManager.Connect("127.0.0.2", "127.0.0.1", "Phone", "device-1"));
                // A LastTime 16 s in the past counts as no feedback, and the service must drop the
                // device within the 10 s wait. Unlike a device disconnecting, this ends in NONE
                // with the name withdrawn.
                service.CurrentConnection.LastTime = DateTime.UtcNow.AddSeconds(-16);
                Assert.True(stopped.Wait(10000));
                Assert.Equal(ConnectionState.NONE, service.CurrentConnectionState);
                Assert.Equal(1, disconnects);
                Assert.Empty(TSBonjourManager.Browse());
                Assert.False(TSDeviceManager.SendFeedback());

                // The 60 s restart timer's tick.
                typeof(AirplayDeviceConnectService).GetMethod("BroadcastTimer_Elapsed", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(service, new object[] { null, null });
                // Calling the private timer handler by reflection, with a null sender and null
                // args, saves waiting for the 60 s timer; the handler must restart the broadcast.
                Assert.Equal(ConnectionState.WaitForConnection, service.CurrentConnectionState);
                Assert.Contains("Tester-9", TSBonjourManager.Browse());

                Assert.True(TSDeviceManager.Connect("127.0.0.2", "127.0.0.1", "Phone", "device-1"));
                // Disposing with a device connected raises the disconnect event a second time,
                // sets NONE and withdraws the name, after which Connect is refused.
                service.Dispose();
                Assert.Equal(ConnectionState.NONE, service.CurrentConnectionState);
                Assert.Equal(2, disconnects);
                Assert.Empty(TSBonjourManager.Browse());
                Assert.False(TSDeviceManager.Connect("127.0.0.2", "127.0.0.1", "Phone", "device-1"));
            }
            finally
            {
                // This is a second Dispose after the one in the try block, so a repeated call must
                // not throw.
                service.Dispose();
            }
        }
    }
}
