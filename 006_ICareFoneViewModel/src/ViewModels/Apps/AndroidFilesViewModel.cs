using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewDataItemModels;
using ICareFone.ViewModel.VMDatas;
using System;
using TS.Foundation.Apps.SocialApps.Local.WhatsApp;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// Lists the encrypted chat backups the current app left on an Android phone (ViewData.Items); the
    /// views name each one (VMArg&lt;DateTime, FileModel&gt; through VMActonCommunicate).
    /// </summary>
    public class AndroidFilesViewModel<T> : ProcessViewModelBase<ListItemsVMData<T>>
        where T : FileModel, new()
    {
        private readonly WhatsAppBackupCrypt _crypt = new WhatsAppBackupCrypt();

        /// <summary>
        /// The folder of the phone's storage in which the current app leaves its backups.
        /// </summary>
        public static string BackupFolder
        {
            get { return SocialAppsHelper.IsGBWhatsApp ? "GBWhatsApp" : SocialAppsHelper.IsWhatsAppBusiness ? "WhatsApp Business" : "WhatsApp"; }
        }

        /// <summary>
        /// The backups whose extension starts with the one given; ends with EnumAdbResult.Success, or
        /// Unknow_ERROR when there is none, E00020 when the phone is not connected.
        /// </summary>
        public void GetAllCryptFiles(string serial, string extension, EnumOperateType_Transfer oper)
        {
            RunInBackground(() => RunStep(oper, () =>
            {
                ViewData.Items.Clear();
                if (string.IsNullOrEmpty(serial))
                {
                    return (int)Enums.EnumErrorType.E00020;
                }
                foreach (Tuple<string, long, DateTime> file in _crypt.GetBackupFiles(serial, BackupFolder, extension))
                {
                    DateTime time = file.Item3.ToLocalTime();
                    VMArg<DateTime, FileModel> name = new VMArg<DateTime, FileModel>(time);
                    VMActonCommunicate?.Invoke(name);
                    T item = name.ReturnObj as T ?? new T { FileTime = time };
                    item.FilePath = file.Item1;
                    item.FileSize = file.Item2;
                    item.FileTimeStamp = new DateTimeOffset(file.Item3).ToUnixTimeSeconds();
                    ViewData.Items.Add(item);
                }
                return (int)(ViewData.Items.Count > 0 ? EnumAdbResult.Success : EnumAdbResult.Unknow_ERROR);
            }));
        }
    }
}
