/*
 * Forwards app install and uninstall requests for a device to the app manager from the base class
 * and returns the manager's code unchanged. Only the device id is checked: null, empty or
 * whitespace gives 100009 with no manager call. The package path and app id go through as given,
 * even when blank.
 */
using TS.Service.ManagerEncaps;
using TS.Foundation.Message.Files;
using TS.Common.Helper;

using TS.Foundation.Data.Book;
using TS.Foundation.Message;
using TS.Foundation.Message.Book;


namespace ICareFone.Logic.Manager
{
    public class AppInstall : AppManagerBase
    {
        /// <summary>
        /// 安装App
        /// </summary>
        /// <param name="deviceId">设备Id</param>
        /// <param name="pkg">包文件全路径</param>
        /// <returns>0 返回成功</returns>
        public int InstallApp(string deviceId, string pkg)
        {
            if (string.IsNullOrWhiteSpace(deviceId))
            {
                return 100009;
            }

            return _iAppManager.InstallApp(deviceId, pkg);
        }

        /// <summary>
        /// 卸载App
        /// </summary>
        /// <param name="deviceId">设备Id</param>
        /// <param name="appid">App标识</param>
        /// <returns>0 返回成功</returns>
        public int UninstallApp(string deviceId, string appid)
        {
            if (string.IsNullOrWhiteSpace(deviceId))
            {
                return 100009;
            }

            return _iAppManager.UninstallApp(deviceId, appid);
        }
    }
}
