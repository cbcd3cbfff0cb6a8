// Stand-in for the native AirPlay receiver's factory airplay::TSFactory (C++, no source, no package):
// creates the receiver's objects in unmanaged memory, joins them through one TSContext and frees them.
using System.Runtime.InteropServices;
using airplay.core;
using airplay.core.device;
using airplay.core.dnssd;

namespace airplay
{
    public unsafe struct TSFactory
    {
        public static TSFactory* CreateFactory()
        {
            return New<TSFactory>();
        }

        public TSContext* CreateContext(string logPath)
        {
            return New<TSContext>();
        }

        public TSCoreManager* CreateCoreManager(TSContext* context)
        {
            context->CoreManager = New<TSCoreManager>();
            context->CoreManager->Context = context;
            return context->CoreManager;
        }

        public TSBonjourManager* CreateBonjourManager(TSContext* context)
        {
            context->BonjourManager = New<TSBonjourManager>();
            return context->BonjourManager;
        }

        public TSDnsSdManager* CreateDnsSdManager(TSContext* context)
        {
            context->DnsSdManager = New<TSDnsSdManager>();
            return context->DnsSdManager;
        }

        public TSDeviceManager* CreateDeviceManager(TSContext* context)
        {
            context->DeviceManager = New<TSDeviceManager>();
            context->DeviceManager->Context = context;
            return context->DeviceManager;
        }

        /// <summary>
        /// Frees an object made here; one that keeps managed values lets them go first (Release).
        /// </summary>
        public static void Destroy(void* obj)
        {
            NativeMemory.Free(obj);
        }

        /// <summary>
        /// Holds a managed value (a name, a callback) in an unmanaged object, freeing the one held
        /// before.
        /// </summary>
        public static void Keep(ref GCHandle handle, object value)
        {
            if (handle.IsAllocated)
            {
                handle.Free();
            }
            if (value != null)
            {
                handle = GCHandle.Alloc(value);
            }
        }

        private static T* New<T>() where T : unmanaged
        {
            return (T*)NativeMemory.AllocZeroed((nuint)sizeof(T));
        }
    }
}
