/*
 * Queues device contexts that are handed in as source or target, and checks them one at a time on
 * a background loop that the constructor starts. SetSource and SetTarget both add to the same
 * blocking collection, so source and target are checked in the order they arrive. The loop sends
 * non-iOS devices to AndroidDeviceViewHelper's connect-mode check; iOS devices go to an empty
 * method. Stop only sets a flag, and the loop reads that flag after it has taken and handled an
 * item.
 */
using System.Collections.Concurrent;
using System.Threading.Tasks;
using ICareFone.ViewModel.ViewModels.Apps.PhoneToPhone;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.Helpers.TransferHelper;
using log4net;
using TS.Foundation.Data.Device;
using TS.Foundation.Data.iCloud;

namespace iCareFone4SocialApp.Views.PhoneToPhone
{
    /// <summary>
    /// 校验管理器
    /// 负责检查设备是否连接
    /// </summary>
    public class CheckDeviceManger : ISourceDevice
    {
        readonly ILog logger = LogManager.GetLogger("");

        BlockingCollection<IDeviceContextBase> BlockingCollection = new BlockingCollection<IDeviceContextBase>();
        private readonly string _deviceId;
        private Task CheckTargettask;
        private Task CheckSourcetask;
        private bool isStop = false;





        public CheckDeviceManger()
        {
            Task.Run(() =>
            {
                do
                {
                    // Take blocks the worker thread until SetSource or SetTarget adds an item, so
                    // the loop does not spin while the queue is empty.
                    IDeviceContextBase deviceContextBase = BlockingCollection.Take();
                    if (deviceContextBase.IsIOSDevice)
                    {
                        CheckiOS(deviceContextBase);
                    }
                    else
                    {
                        CheckAndroid(deviceContextBase);
                    }
                } while (!isStop);
            });

        }

        public void Stop()
        {
            // The flag is not checked while Take is waiting, so the loop ends only after one more
            // device has been queued and checked.
            isStop = true;
        }

        public void SetSource(IDeviceContextBase deviceContextBase)
        {
            logger.Info("SetSource");
            BlockingCollection.Add(deviceContextBase);
        }

        public void SetTarget(IDeviceContextBase deviceContextBase)
        {
            logger.Info("SetTarget");
            BlockingCollection.Add(deviceContextBase);
        }

        private void CheckAndroid(IDeviceContextBase androiddevice)
        {
            AndroidDeviceViewHelper.CheckConnectMode(androiddevice.DeviceID, true);
        }

        private void CheckiOS(IDeviceContextBase androiddevice)
        {

        }
    }
}
