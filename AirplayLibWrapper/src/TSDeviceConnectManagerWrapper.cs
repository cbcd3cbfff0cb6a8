/*
 * Wraps a native AirPlay receiver for managed code. InitConnected builds a factory and, from one
 * shared context, the core, Bonjour, DNS-SD and device managers; the other methods work through
 * these pointers. RegisterConnect puts the managed callback objects into natively allocated shim
 * structs that hold them through GC handles, so the receiver's calls reach managed code, with
 * media buffers copied into managed arrays. StartConncet and StopBroadcast report broadcast state
 * through BoardcastChangedEvent. InitConnected must run before RegisterConnect, SetResolution and
 * StartConncet, which use the pointers without a null check; Dispose stops the receiver and frees
 * the native objects and shims.
 */
using System;
using System.Runtime.InteropServices;

namespace AirplayLibWrapper
{
	public partial class TSDeviceConnectManagerWrapper : IDisposable
	{
		private EventHandler<BoardcastEventArgs> m_boardcastEventHandler;
		/// <summary>
		/// Unmanaged memory from NewNative, owned by this wrapper; the three callback pointers are
		/// set together in RegisterConnect and cleared together in FreeCallbacks, and are null
		/// otherwise.
		/// </summary>
		private unsafe TSDeviceConnectManagerWrapper.AirplayRaopCallback* m_pRaopCallback;
		private unsafe TSDeviceConnectManagerWrapper.AirplayCallback* m_pAirplayCallback;
		private unsafe TSDeviceConnectManagerWrapper.AirplayDeviceConnectCallback* m_pAirDeviceConnectCallback;
		/// <summary>
		/// A null factory marks the wrapper as not initialized: InitConnected and ReleaseNative
		/// both test only this pointer, and the five manager pointers below are non-null exactly
		/// while it is.
		/// </summary>
		private unsafe airplay.TSFactory* m_pFactory;
		private unsafe airplay.TSContext* m_pContext;
		private unsafe airplay.core.TSCoreManager* m_pCoreManager;
		private unsafe airplay.core.TSBonjourManager* m_pBonjourManager;
		private unsafe airplay.core.dnssd.TSDnsSdManager* m_pDnsSdManager;
		private unsafe airplay.core.device.TSDeviceManager* m_pDeviceManager;
		public unsafe TSDeviceConnectManagerWrapper()
		{
			this.m_pFactory = null;
			this.m_pContext = null;
			this.m_pCoreManager = null;
			this.m_pBonjourManager = null;
			this.m_pDnsSdManager = null;
			this.m_pDeviceManager = null;
		}
		public event EventHandler<BoardcastEventArgs> BoardcastChangedEvent
		{
			add
			{
				// Delegate.Combine builds a new multicast delegate; adding the same handler twice
				// makes it run twice per raise.
				this.m_boardcastEventHandler = (EventHandler<BoardcastEventArgs>)Delegate.Combine(this.m_boardcastEventHandler, value);
			}
			remove
			{
				// Removes the last matching subscription; removing a handler that was never added
				// leaves the delegate unchanged.
				this.m_boardcastEventHandler = (EventHandler<BoardcastEventArgs>)Delegate.Remove(this.m_boardcastEventHandler, value);
			}
		}
		public void raise_BoardcastChangedEvent(object sender, BoardcastEventArgs e)
		{
			// Reads the field once into a local, so a remove that empties the list between the
			// null check and the call cannot leave a null delegate to invoke.
			EventHandler<BoardcastEventArgs> handler = this.m_boardcastEventHandler;
			if (handler != null)
			{
				handler(sender, e);
			}
		}
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// With disposing false nothing is released, so the native objects are freed only
			// through an explicit Dispose().
			if (!disposing)
			{
				return;
			}
			this.ReleaseNative();
		}
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Creates the native receiver's objects once; later calls keep them.
		/// </summary>
		public unsafe void InitConnected(string logPath)
		{
			if (this.m_pFactory != null)
			{
				return;
			}
			this.m_pFactory = airplay.TSFactory.CreateFactory();
			// Every manager below is created from this one context, which is why SetResolution on
			// the context affects them all.
			this.m_pContext = this.m_pFactory->CreateContext(logPath);
			this.m_pCoreManager = this.m_pFactory->CreateCoreManager(this.m_pContext);
			this.m_pBonjourManager = this.m_pFactory->CreateBonjourManager(this.m_pContext);
			this.m_pDnsSdManager = this.m_pFactory->CreateDnsSdManager(this.m_pContext);
			this.m_pDeviceManager = this.m_pFactory->CreateDeviceManager(this.m_pContext);
		}
		/// <summary>
		/// Hands the managed callbacks to the receiver through native shims; shims given before
		/// are freed.
		/// </summary>
		public unsafe void RegisterConnect(IAirplayDeviceConnectCallbackWrapper deviceConnectCallback, IRaopCallbackWrapper raopCallback)
		{
			// Frees any shims from an earlier registration before new ones overwrite the pointers;
			// on the first call the pointers are null and this returns at once.
			this.FreeCallbacks();
			this.m_pRaopCallback = NewNative(new TSDeviceConnectManagerWrapper.AirplayRaopCallback { Callback = new GcRoot<IRaopCallbackWrapper>(raopCallback) });
			this.m_pAirplayCallback = NewNative(new TSDeviceConnectManagerWrapper.AirplayCallback { Callback = new GcRoot<IAirplayDeviceConnectCallbackWrapper>(deviceConnectCallback) });
			// This shim holds its own GC handle to the same object as the AirPlay shim, so
			// FreeCallbacks frees each handle separately.
			this.m_pAirDeviceConnectCallback = NewNative(new TSDeviceConnectManagerWrapper.AirplayDeviceConnectCallback { Callback = new GcRoot<IAirplayDeviceConnectCallbackWrapper>(deviceConnectCallback) });
			this.m_pCoreManager->SetRaopCallback(*this.m_pRaopCallback);
			this.m_pCoreManager->SetAirplayCallback(*this.m_pAirplayCallback);
			this.m_pDeviceManager->SetCallback(*this.m_pAirDeviceConnectCallback);
		}
		public unsafe void SetResolution(DeviceResolution resolution)
		{
			this.m_pContext->SetResolution((int)resolution);
		}
		/// <summary>
		/// Listens for devices and advertises the name; 0 on success (BoardcastChangedEvent then
		/// reports the broadcast on), -3 when the DNS-SD (Bonjour) service does not run.
		/// </summary>
		public unsafe int StartConncet(string name)
		{
			// A nonzero code returns to the caller without raising the event, so subscribers see
			// ON only after a successful start.
			int result = this.m_pCoreManager->StartConnect(name);
			if (result == 0)
			{
				this.raise_BoardcastChangedEvent(this, new BoardcastEventArgs(BoardcastType.BRDCAST_TYPE_ON));
			}
			return result;
		}
		public unsafe void StopBroadcast()
		{
			// Null before InitConnected and after ReleaseNative; once the Bonjour manager exists,
			// the OFF event is raised on every call, whether or not a broadcast was started.
			if (this.m_pBonjourManager == null)
			{
				return;
			}
			this.m_pBonjourManager->Stop();
			this.raise_BoardcastChangedEvent(this, new BoardcastEventArgs(BoardcastType.BRDCAST_TYPE_OFF));
		}
		/// <summary>
		/// Ends the device's session and stops listening; the name stays advertised until
		/// StopBroadcast.
		/// </summary>
		public unsafe void StopConnect()
		{
			if (this.m_pCoreManager != null)
			{
				this.m_pCoreManager->StopConnect();
			}
		}
		public unsafe void StopDevice(string remoteId)
		{
			if (this.m_pDeviceManager != null)
			{
				this.m_pDeviceManager->StopDevice(remoteId);
			}
		}
		/// <summary>
		/// The destructor: stops the receiver, then frees its objects and the callback shims.
		/// </summary>
		private unsafe void ReleaseNative()
		{
			if (this.m_pFactory == null)
			{
				return;
			}
			// The receiver is stopped and the advertisement withdrawn while the managers still
			// exist; after the Destroy calls below their pointers must not be used.
			this.StopConnect();
			this.StopBroadcast();
			this.m_pDeviceManager->Release();
			this.m_pCoreManager->Release();
			this.m_pBonjourManager->Release();
			this.m_pContext->Release();
			airplay.TSFactory.Destroy(this.m_pDeviceManager);
			airplay.TSFactory.Destroy(this.m_pDnsSdManager);
			airplay.TSFactory.Destroy(this.m_pBonjourManager);
			airplay.TSFactory.Destroy(this.m_pCoreManager);
			airplay.TSFactory.Destroy(this.m_pContext);
			airplay.TSFactory.Destroy(this.m_pFactory);
			// Clearing the factory pointer makes a second Dispose return early at the check above
			// instead of releasing twice.
			this.m_pFactory = null;
			this.m_pContext = null;
			this.m_pCoreManager = null;
			this.m_pBonjourManager = null;
			this.m_pDnsSdManager = null;
			this.m_pDeviceManager = null;
			// Runs last, after the managers are destroyed, so the native side loses its callbacks
			// only when nothing remains to call them.
			this.FreeCallbacks();
		}
		private unsafe void FreeCallbacks()
		{
			// One test covers all three shims, because RegisterConnect assigns them together.
			if (this.m_pRaopCallback == null)
			{
				return;
			}
			// Each GC handle is freed before its shim memory is destroyed; once freed, the managed
			// callback object is no longer kept alive by the shim.
			this.m_pRaopCallback->Callback.Free();
			this.m_pAirplayCallback->Callback.Free();
			this.m_pAirDeviceConnectCallback->Callback.Free();
			airplay.TSFactory.Destroy(this.m_pRaopCallback);
			airplay.TSFactory.Destroy(this.m_pAirplayCallback);
			airplay.TSFactory.Destroy(this.m_pAirDeviceConnectCallback);
			this.m_pRaopCallback = null;
			this.m_pAirplayCallback = null;
			this.m_pAirDeviceConnectCallback = null;
		}
		private static unsafe T* NewNative<T>(T value) where T : unmanaged
		{
			// Allocates sizeof(T) bytes of unmanaged memory outside the garbage-collected heap and
			// copies the struct into it, so the pointer stays valid until FreeCallbacks destroys
			// it.
			T* native = (T*)NativeMemory.Alloc((nuint)sizeof(T));
			*native = value;
			return native;
		}
		/// <summary>
		/// A managed object held by a native shim (as gcroot does).
		/// </summary>
		public struct GcRoot<T> where T : class
		{
			private GCHandle m_handle;
			public GcRoot(T target)
			{
				// A normal GCHandle keeps the target from being collected until Free; copies of
				// this struct share the same handle, so freeing through one copy invalidates
				// Target on the others.
				this.m_handle = GCHandle.Alloc(target);
			}
			public T Target => (T)this.m_handle.Target;
			public void Free()
			{
				// GCHandle.Free on a handle that is already freed or was never allocated throws
				// InvalidOperationException, so each handle must be freed exactly once.
				this.m_handle.Free();
			}
		}
		/// <summary>
		/// Native shim of the RAOP callback: holds the managed callback and hands each call on.
		/// </summary>
		public struct AirplayRaopCallback : airplay.IRaopCallback
		{
			public GcRoot<IRaopCallbackWrapper> Callback;
			public bool TSRaopConnectStart(string remoteIP, string localIP)
			{
				return this.Callback.Target.TSRaopConnectStart(remoteIP, localIP);
			}
			public bool TSRaopConnectProcess(string remoteIP, string localIP, int step)
			{
				return this.Callback.Target.TSRaopConnectProcess(remoteIP, localIP, step);
			}
			public void TSRaopConnectStop(string remoteIP, string localIP)
			{
				this.Callback.Target.TSRaopConnectStop(remoteIP, localIP);
			}
		}
		/// <summary>
		/// Native shim of the AirPlay channel callback.
		/// </summary>
		public struct AirplayCallback : airplay.IAirplayCallback
		{
			public GcRoot<IAirplayDeviceConnectCallbackWrapper> Callback;
			public bool TSAirplayConnectStart()
			{
				return this.Callback.Target.TSAirplayConnectStart();
			}
			public bool TSAirplayConnectProcess()
			{
				return this.Callback.Target.TSAirplayConnectProcess();
			}
			public void TSAirplayConnectStop()
			{
				this.Callback.Target.TSAirplayConnectStop();
			}
		}
		/// <summary>
		/// Native shim of the device session callback: copies audio and video out of the receiver's
		/// buffers into managed data.
		/// </summary>
		public unsafe struct AirplayDeviceConnectCallback : airplay.core.device.IDeviceConnectCallback
		{
			public GcRoot<IAirplayDeviceConnectCallbackWrapper> Callback;
			public void Connected(string remoteName, string remoteDeviceId)
			{
				this.Callback.Target.Connected(remoteName, remoteDeviceId);
			}
			public void Disconnected(string remoteName, string remoteDeviceId)
			{
				this.Callback.Target.Disconnected(remoteName, remoteDeviceId);
			}
			public void Audio_Process(byte* pcm, int length, string remoteName, string remoteDeviceId)
			{
				// ToArray copies length bytes, so the managed handler gets data that stays valid
				// after the native buffer is reused; a length of 4096 gives a 4096-byte array,
				// zero gives an empty one, and a negative length makes the span constructor throw.
				this.Callback.Target.Audio_Process(new AirplayPCMData { Data = new ReadOnlySpan<byte>(pcm, length).ToArray() }, remoteName, remoteDeviceId);
			}
			public void Video_Process(byte* h264, int length, int width, int height, string remoteName, string remoteDeviceId)
			{
				// The H.264 bytes are copied the same way, and width and height are passed on
				// unchanged.
				AirplayVideoFrameData frame = new AirplayVideoFrameData { Data = new ReadOnlySpan<byte>(h264, length).ToArray(), Width = width, Height = height };
				this.Callback.Target.Video_Process(frame, remoteName, remoteDeviceId);
			}
			public void Audio_Set_Volume(float volume, string remoteName, string remoteDeviceId)
			{
				this.Callback.Target.Audio_Set_Volume(volume, remoteName, remoteDeviceId);
			}
		}
	}
}
