/*
 * Wraps the device service held by the application context so view models can look up connected
 * devices by id. Most iOS lookups treat a blank id or null context as the device currently active
 * in the service. The cross-platform members (GetDeviceContext and those built on it) apply no
 * such fallback. Every member reads the service afresh through IOSDeviceService and returns null,
 * empty, false or "Unknown" rather than throwing when the service or device is absent.
 */
using TS.Common.Helper;
using TS.Foundation.Data.Device;
using TS.Service;
using TS.Foundation.Data.AndroidDevice;
using TS.Foundation.Data.iCloud;

namespace ICareFone.ViewModel.Helpers
{
    /// <summary>
    /// iOS设备操作的友好类。
    /// 公开了一些SDK提供的设备操作函数
    /// 并将设备的管理全部归属于App程序，App自行管理设备的上下文环境（默认有两个上下文offline与status）
    /// </summary>
    public class DeviceHelper
    {
        /// <summary>
        /// Resolved once from the IoC container when the type is first used; the device service
        /// itself is fetched from this context on each access.
        /// </summary>
        private static ApplicationContext _AppContext = IoC.Get<ApplicationContext>();
        public static IDeviceService IOSDeviceService
        {
            get { return _AppContext.GetDeviceService(); }
        }

        /// <summary>
        /// 根据传入的设备标识获取设备上下文，标识为空时将返回当前选择的设备上下文（在设备管理中）
        /// 标识是通过ApplicationContext的GetDeviceID获取的
        /// </summary>
        /// <param name="deviceID"></param>
        /// <returns></returns>
        public static IDeviceContext GetIOSDeviceContext(string deviceID = null)
        {
            // With no service there is no device context at all, whatever the id.
            if (IOSDeviceService == null)
                return null;
            if (string.IsNullOrWhiteSpace(deviceID))
            {
                return IOSDeviceService.ActiveDevice;
            }
            return IOSDeviceService.GetDevice(deviceID);
        }
        /// <summary>
        /// 获取指定设备的设备标识，符号用“#”隔开。
        /// 1、如果deviceContext不提供或者为null，将获取当前选择设备的信息（在设备管理中）
        /// 2、返回string.empty 不代表一定不存在，而有可能是程序异常，可以通过检查Context的IsTrust来检查。
        /// </summary>
        /// <param name="deviceContext">设备上下文</param>
        /// <returns></returns>
        public static string GetIOSDeviceID(IDeviceContext deviceContext = null)
        {
            if (IOSDeviceService == null)
                return string.Empty;
            // The assignment inside the condition makes a null context fall back to the active
            // device, with an empty string returned when none is active.
            if (deviceContext == null && (deviceContext = IOSDeviceService.ActiveDevice) == null)
                return string.Empty;
            return IOSDeviceService.GetDeviceID(deviceContext);
        }
        public static bool IsDeviceConnect(string deviceId=null)
        {
            // A blank id only checks whether any device is active; a given id is checked by the
            // service.
            if(string.IsNullOrWhiteSpace(deviceId))
                return (GetIOSDeviceContext() != null);
            if (IOSDeviceService == null)
                return false;
            return IOSDeviceService.IsDeviceConnected(deviceId);
        }
        /// <summary>
        /// 获取指定设备的名称，有可能包含设备的版本。如果设备标识deviceId不为空，则最终使用设备标识来获取设备
        /// </summary>
        /// <param name="deviceId"></param>
        /// <returns>如果deviceContext为null，将使用设备管理中选中的设备</returns>
        public static string GetIOSDeviceNameWithTypeByID(string deviceId = null)
        {
            return GetIOSDeviceContextNameWithType(GetIOSDeviceContext(deviceId));
        }
        /// <summary>
        /// 获取指定设备的名称，有可能包含设备的版本
        /// </summary>
        /// <param name="objDeviceContext"></param>
        /// <returns>如果deviceContext为null，将使用设备管理中选中的设备</returns>
        public static string GetIOSDeviceNameWithType(IDeviceContext objDeviceContext = null)
        {
            // Null falls back to the active device, so passing null and passing nothing behave
            // alike.
            if (objDeviceContext == null)
                objDeviceContext = GetIOSDeviceContext();
            return GetIOSDeviceContextNameWithType(objDeviceContext);
        }

        private static string GetIOSDeviceContextNameWithType(IDeviceContext objDeviceContext)
        {
            // Returns an empty string, not null, when no device context is found, so callers can
            // display the result directly.
            if (objDeviceContext != null)
                return objDeviceContext.NameWithType;
            return "";
        }

        /// <summary>
        /// 是否设置了安全加密
        /// </summary>
        /// <param name="deviceId">如果deviceContext为null，将使用设备管理中选中的设备</param>
        /// <returns></returns>
        public static bool IsIOSDeviceEncrypted(string deviceId = null)
        {
            if (string.IsNullOrWhiteSpace(deviceId))
            {
                // A blank id is replaced by the active device's id, which is itself empty when no
                // device is active; that id still goes to the service.
                deviceId = GetIOSDeviceID();
            }
            if (IOSDeviceService == null)
                return false;
            return IOSDeviceService.IsDeviceEncrypted(deviceId);
        }

        /// <summary>
        /// Any connected device, iOS or Android; null when the id is not connected.
        /// </summary>
        public static IDeviceContextBase GetDeviceContext(string deviceId)
        {
            return IOSDeviceService == null ? null : IOSDeviceService.GetDeviceContext(deviceId);
        }

        public static IAndroidContext GetAndroidContext(string deviceId)
        {
            // Null both when the id has no connected device and when its context is not an Android
            // one.
            return GetDeviceContext(deviceId) as IAndroidContext;
        }

        /// <summary>
        /// The device's name with its type; empty when it is not connected.
        /// </summary>
        public static string GetDeviceName(string deviceId)
        {
            IDeviceContextBase context = GetDeviceContext(deviceId);
            return context == null ? string.Empty : context.NameWithType;
        }

        public static string GetAndroidSerialNum(string deviceId)
        {
            IAndroidContext context = GetAndroidContext(deviceId);
            // Empty when the id is not a connected Android device.
            return context == null ? string.Empty : context.SerialNumber;
        }

        /// <summary>
        /// True when the iOS device is connected, unlocked and trusts this computer.
        /// </summary>
        public static bool IsIOSUnlockAndTrusted(string deviceId)
        {
            IDeviceContext context = GetIOSDeviceContext(deviceId);
            // A blank id checks the active device, as GetIOSDeviceContext does.
            return context != null && !context.IsLocked && context.IsTrust;
        }

        /// <summary>
        /// True when the iCloud service is off on the connected iOS device.
        /// </summary>
        public static bool IsClosediCloud(string deviceId, iCloudType type)
        {
            IDeviceContext context = GetIOSDeviceContext(deviceId);
            // A device that cannot be found gives false, so false does not prove iCloud is on; a
            // blank id checks the active device.
            return context != null && !context.IsiCloudOn(type);
        }

        public static void UpdateDeviceJsonInfo()
        {
            // Without a service this does nothing.
            if (IOSDeviceService != null)
            {
                IOSDeviceService.UpdateDeviceJsonInfo();
            }
        }

        /// <summary>
        /// "&lt;device class&gt;_&lt;iOS version&gt;", e.g. iPhone_17.2; Unknown when not connected.
        /// </summary>
        public static string GetIOSDeviceBrandAndSystem(string deviceId)
        {
            IDeviceContext context = GetIOSDeviceContext(deviceId);
            // Also "Unknown" when the context has no Property; a blank id reads the active device.
            return context == null || context.Property == null ? "Unknown" : context.Property.DeviceClass + "_" + context.Property.ProductVersion;
        }

        /// <summary>
        /// "&lt;brand&gt;_&lt;Android version&gt;", e.g. samsung_14; Unknown when not connected.
        /// </summary>
        public static string GetAndroidDeviceBrandAndSystem(string deviceId)
        {
            IAndroidContext context = GetAndroidContext(deviceId);
            // No blank-id fallback is applied here; the id goes to GetDeviceContext as given.
            return context == null ? "Unknown" : context.Brand + "_" + context.AndroidVersion;
        }
    }
}
