using System;
using System.Runtime.InteropServices;

namespace AirplayLibWrapper
{
	public partial class TSDeviceConnectManagerWrapper : IDisposable
	{
		private EventHandler<BoardcastEventArgs> m_boardcastEventHandler;
		private unsafe TSDeviceConnectManagerWrapper.AirplayRaopCallback* m_pRaopCallback;
		private unsafe TSDeviceConnectManagerWrapper.AirplayCallback* m_pAirplayCallback;
		private unsafe TSDeviceConnectManagerWrapper.AirplayDeviceConnectCallback* m_pAirDeviceConnectCallback;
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
				this.m_boardcastEventHandler = (EventHandler<BoardcastEventArgs>)Delegate.Combine(this.m_boardcastEventHandler, value);
			}
			remove
			{
				this.m_boardcastEventHandler = (EventHandler<BoardcastEventArgs>)Delegate.Remove(this.m_boardcastEventHandler, value);
			}
		}
		public void raise_BoardcastChangedEvent(object sender, BoardcastEventArgs e)
		{
			// Copying the delegate to a local first means a handler removed on another thread
			// after the null check cannot cause a null call.
			EventHandler<BoardcastEventArgs> handler = this.m_boardcastEventHandler;
			if (handler != null)
			{
				handler(sender, e);
			}
		}
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// With false this does nothing, so only the public Dispose path reaches the call
			// below.
			if (!disposing)
			{
				return;
			}
			this.vt();
		}
		public void Dispose()
		{
			this.Dispose(true);
			// Tells the runtime not to finalize this object once it has been disposed.
			GC.SuppressFinalize(this);
		}
	}
}
