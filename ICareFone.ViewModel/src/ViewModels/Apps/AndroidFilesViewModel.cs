using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewDataItemModels;
using ICareFone.ViewModel.VMDatas;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TS.Foundation.Apps.SocialApps.Local;
using TS.Foundation.Data.AndroidDevice;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// The chat app's own backups on an Android phone (its .crypt files), for the user to pick one.
    /// </summary>
    public class AndroidFilesViewModel<T> : ProcessViewModelBase<ListItemsVMData<T>>
        where T : FileModel
    {
        /// <summary>
        /// Lists on a worker thread the app's files on the phone whose extension starts with the one
        /// given; the view builds each item from the file's time (VMActonCommunicate). The result is
        /// 0 with items, NoData without, 20 when the phone is gone and 100004 without the app.
        /// </summary>
        public void GetAllCryptFiles(string serialNumber, string extension, EnumOperateType_Transfer oper)
        {
            RunInBackground(() => RunStep(oper, () =>
            {
                ViewData.Items.Clear();
                IAndroidContext phone = DeviceHelper.IOSDeviceService.Devices.OfType<IAndroidContext>().FirstOrDefault(o => o.SerialNumber == serialNumber);
                if (phone == null)
                {
                    return (int)EnumErrorType.E00020;
                }
                List<TS.Foundation.Data.File.FileInfo> files = new AppDataBackup().ListAppFiles(phone.DeviceID, SocialAppIds.Of(phone.DeviceID));
                if (files == null)
                {
                    return SocialAppIds.NotInstalled;
                }
                foreach (TS.Foundation.Data.File.FileInfo file in files.Where(o => Path.GetExtension(o.Path).StartsWith(extension, StringComparison.OrdinalIgnoreCase)))
                {
                    VMArg<DateTime, FileModel> args = new VMArg<DateTime, FileModel>(file.ModifyTime);
                    VMActonCommunicate?.Invoke(args);
                    FileModel model = args.ReturnObj ?? new FileModel { FileTime = file.ModifyTime, FileName = Path.GetFileName(file.Path) };
                    model.FilePath = file.Path;
                    model.FileSize = file.Size;
                    model.FileTimeStamp = new DateTimeOffset(file.ModifyTime).ToUnixTimeSeconds();
                    ViewData.Items.Add((T)model);
                }
                return ViewData.Items.Count > 0 ? 0 : (int)EnumErrorType.NoData;
            }));
        }
    }
}
