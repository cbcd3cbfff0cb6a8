using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewDataModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using TS.Common.Helper;
using TS.Foundation.Apps.SocialApps.Local;
using TS.Foundation.Data;
using TS.Foundation.Data.AndroidDevice;
using TS.Foundation.Data.Device;
using TS.Service;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// A chat-app run between a source phone (device 1) and a target phone (device 2): the device
    /// check before the run, and the backup and restore of the app's data that the runs share.
    /// </summary>
    public class AppBaseViewModel<T> : ProcessViewModelBase<T>
        where T : BackupTransferViewData, new()
    {
        private readonly AppDataBackup _appData = new AppDataBackup();

        /// <summary>
        /// The end of a run (the operation is the run's final one) with its result.
        /// </summary>
        public event Action<EnumOperateType_Transfer, RunInfo> RunCompleted;

        /// <summary>
        /// The media folder (by the end of its name, e.g. "Media/WhatsApp Video") of each kind the
        /// user can leave out.
        /// </summary>
        internal static readonly Dictionary<AttachmentDataType, string> MediaFolders = new Dictionary<AttachmentDataType, string>
        {
            { AttachmentDataType.AnimatedGifs, " Animated Gifs" },
            { AttachmentDataType.Audio, " Audio" },
            { AttachmentDataType.Document, " Documents" },
            { AttachmentDataType.Images, " Images" },
            { AttachmentDataType.Stickers, " Stickers" },
            { AttachmentDataType.Video, " Video" },
            { AttachmentDataType.VoiceNotes, " Voice Notes" }
        };

        /// <summary>
        /// Makes the view model ready for a new run.
        /// </summary>
        public virtual void Init()
        {
            Reset();
        }

        public virtual void StartRun()
        {
        }

        /// <summary>
        /// Types the text on the Android phone with the serial number (the key the user would type).
        /// </summary>
        public RunInfo AdbInputStringToDevice(string serialNumber, string text)
        {
            return new RunInfo(new AdbService().InputText(serialNumber, text), ViewData, 0, 0);
        }

        /// <summary>
        /// Takes the phones given (null keeps the one set) and checks on a worker thread that each is
        /// connected, unlocked and trusted and holds the app (an iPhone: keeps no encrypted backups),
        /// then that the views accept restoring onto an iPhone on iOS 27 or later and let the target's
        /// data be overwritten. The result (Code 0 when the run may start) goes to VMActionResult.
        /// </summary>
        public void CheckDeviceState(IDeviceContextBase device1 = null, IDeviceContextBase device2 = null)
        {
            SetDevices(device1, device2);
            RunInBackground(() =>
            {
                // The round's start and end carry the view data, each phone's its device id.
                int code = RunStep(EnumOperateType_Transfer.CheckDeviceConnectWithDeviceID, () =>
                {
                    int result = 0;
                    foreach (string id in new[] { ViewData.DeviceID1, ViewData.DeviceID2 })
                    {
                        if (result == 0 && !string.IsNullOrEmpty(id))
                        {
                            result = RunStep(EnumOperateType_Transfer.CheckDeviceConnectWithDeviceID, () => CheckDevice(id), id);
                            if (result == 0)
                            {
                                result = RunStep(EnumOperateType_Transfer.CheckWhatsAppHasInstall, () => _appData.IsAppInstalled(id, AppId(id)) ? 0 : SocialAppIds.NotInstalled, id);
                            }
                            if (result == 0 && DeviceHelper.GetDeviceContext(id) is IDeviceContext)
                            {
                                // The views ask for an encrypted iPhone's backup password to be removed.
                                result = RunStep(EnumOperateType_Transfer.CheckDeviceIfNeedDecrypt, () => DeviceHelper.IsIOSDeviceEncrypted(id) ? RefusedByView : 0, id);
                            }
                        }
                    }
                    return result;
                }, ViewData);
                // The views warn before data is restored onto an iPhone on iOS 27 or later.
                if (code == 0 && ViewData.DeviceContext2 is IDeviceContext target && Version.TryParse(target.Property?.ProductVersion, out Version version) && version.Major >= 27)
                {
                    code = RunStep(EnumOperateType_Transfer.CheckiOS27Risk, () => 0);
                }
                return code != 0 ? code : RunStep(EnumOperateType_Transfer.CheckGBWhatsApp, () => 0);
            });
        }

        /// <summary>
        /// Takes the source (device 1) and target (device 2) phones; null keeps the one set.
        /// </summary>
        public void SetDevices(IDeviceContextBase device1, IDeviceContextBase device2)
        {
            if (device1 != null)
            {
                ViewData.DeviceContext1 = device1;
                ViewData.DeviceID1 = device1.DeviceID;
                ViewData.DeviceName1 = device1.NameWithType;
            }
            if (device2 != null)
            {
                ViewData.DeviceContext2 = device2;
                ViewData.DeviceID2 = device2.DeviceID;
                ViewData.DeviceName2 = device2.NameWithType;
            }
        }

        /// <summary>
        /// A phone was disconnected: when it is one of the run's, drops it from the view data, stops
        /// the run and waits for its end; false for another phone.
        /// </summary>
        protected bool DropDevice(IDeviceContextBase deviceContext)
        {
            if (deviceContext == null || (deviceContext.DeviceID != ViewData.DeviceID1 && deviceContext.DeviceID != ViewData.DeviceID2))
            {
                return false;
            }
            if (deviceContext.DeviceID == ViewData.DeviceID1)
            {
                ViewData.DeviceContext1 = null;
            }
            else
            {
                ViewData.DeviceContext2 = null;
            }
            Stop();
            while (ViewData.IsRunning)
            {
                Thread.Sleep(50);
            }
            return true;
        }

        /// <summary>
        /// Runs on the view data of the view model before it (the same phones and choices).
        /// </summary>
        public void SetViewData(T viewData)
        {
            ViewData = viewData;
        }

        /// <summary>
        /// Where the run reports its usage events (category, action, label).
        /// </summary>
        public void SetGAAction(Action<string, string, string> gaAction)
        {
            GAAction = gaAction;
        }

        protected Action<string, string, string> GAAction { get; private set; }

        /// <summary>
        /// 0 for a connected phone that can be used: an iPhone unlocked and trusting this computer,
        /// an Android phone in running mode (USB debugging allowed).
        /// </summary>
        private static int CheckDevice(string deviceId)
        {
            IDeviceContextBase device = DeviceHelper.GetDeviceContext(deviceId);
            if (device is IDeviceContext ios)
            {
                return ios.IsLocked ? (int)EnumErrorType.E100003 : !ios.IsTrust ? (int)EnumErrorType.E100002 : 0;
            }
            if (device is IAndroidContext android)
            {
                return android.ConnectMode == AndroidDeviceConnectMode.RuningMode ? 0
                    : android.ConnectMode == AndroidDeviceConnectMode.ConnectModeAdb ? (int)EnumErrorType.E100002 : RefusedByView;
            }
            return (int)EnumErrorType.E00020;
        }

        /// <summary>
        /// Puts the selected backup's app data into the folder for the target phone (see
        /// BackupFolderHelper.PrepareBackup).
        /// </summary>
        protected int PrepareSelectedBackup(string folder, bool toIOS)
        {
            return BackupFolderHelper.PrepareBackup(SocialAppsHelper.CurrentSelectedBackup, BackupFolderHelper.Domain(SocialAppIds.Of(true)), folder, toIOS, OnVMProgressUpdated);
        }

        /// <summary>
        /// The chat app's id on the phone (a run between two apps gives each phone its own).
        /// </summary>
        protected virtual string AppId(string deviceId)
        {
            return SocialAppIds.Of(deviceId);
        }

        /// <summary>
        /// Backs the Android app data of AndroidDecryptfolder up, once its chat database is open
        /// (NoData before), as a new listed backup.
        /// </summary>
        protected int SaveAndroidBackup(string source, string deviceName, string model)
        {
            int code = ReadBackup(ViewData.AndroidDecryptfolder, "databases/msgstore.db");
            if (code == 0)
            {
                BackupFolderHelper.SaveAndroidBackup(ViewData.AndroidDecryptfolder, source, deviceName, model);
            }
            return code;
        }

        /// <summary>
        /// The folder given, or a new one in the cache folder when none is set.
        /// </summary>
        protected static string WorkFolder(string folder)
        {
            return string.IsNullOrEmpty(folder) ? DirectoryHelper.CreateFolder(DirectoryHelper.TempFolder, Guid.NewGuid().ToString("N")) : folder;
        }

        /// <summary>
        /// Backs the app's data on the source phone up into the (emptied) folder.
        /// </summary>
        protected int BackupSource(string folder)
        {
            DiskHelper.DeleteDirectory(folder);
            return _appData.BackupAppData(ViewData.DeviceID1, AppId(ViewData.DeviceID1), folder, OnVMProgressUpdated);
        }

        /// <summary>
        /// Reads the backup's files; NoData when the chat database is not among them.
        /// </summary>
        protected int ReadBackup(string folder, string chatDatabase)
        {
            string[] files = Directory.GetFiles(folder, "*", SearchOption.AllDirectories);
            for (int i = 0; i < files.Length; i++)
            {
                if (!OnVMProgressUpdated(i + 1, files.Length))
                {
                    return ConstMsgCode.CoreTransfer_OperationStop;
                }
            }
            return File.Exists(Path.Combine(folder, chatDatabase)) ? 0 : (int)EnumErrorType.NoData;
        }

        /// <summary>
        /// Notes the space a download needs (MinRequiredSpace); 0 when the drive of the run's folder
        /// has more free, else LowSpace.
        /// </summary>
        public int CheckDiskSpace(long size)
        {
            ViewData.MinRequiredSpace = size;
            return DiskHelper.GetSpecifyDirectoryFreeSpace(DirectoryHelper.GetTempFolder(ViewData)) > size ? 0 : (int)EnumErrorType.LowSpace;
        }

        /// <summary>
        /// Drops the media folders of the kinds left out (ViewData.AttachmentTypeItems) from the folder.
        /// </summary>
        protected void LeaveOutMedia(string folder)
        {
            foreach (string media in Directory.GetDirectories(folder, "*", SearchOption.AllDirectories)
                .Where(o => ViewData.AttachmentTypeItems.Any(t => MediaFolders.ContainsKey(t) && o.EndsWith(MediaFolders[t]))))
            {
                DiskHelper.DeleteDirectory(media);
            }
        }

        /// <summary>
        /// Replaces the app's data on the target phone with the folder's.
        /// </summary>
        protected int RestoreTarget(string folder)
        {
            return _appData.RestoreAppData(ViewData.DeviceID2, AppId(ViewData.DeviceID2), folder, OnVMProgressUpdated);
        }

        /// <summary>
        /// The operation RunCompleted names at the end of the run.
        /// </summary>
        protected virtual EnumOperateType_Transfer DoneOperation
        {
            get { return EnumOperateType_Transfer.Transfer_Done; }
        }

        /// <summary>
        /// Ends a run: RunCompleted with DoneOperation, then on success the operation after which the
        /// views show the success page.
        /// </summary>
        protected int FinishTransfer(int code)
        {
            RunCompleted?.Invoke(DoneOperation, new RunInfo(code, ViewData, 0, 0));
            return code != 0 ? code : RunStep(EnumOperateType_Transfer.TsRuningLogViewDispaly, () => 0);
        }

        /// <summary>
        /// Before the key is read off the phone again: takes the app's newest encrypted backup on the
        /// phone when it is newer than the one picked (Obj its FileInfo; Obj null when there is none),
        /// E00020 for a phone not connected, E00019 once cancelled.
        /// </summary>
        public RunInfo RefreshAndroidBackup(string serial, long currentTimeStamp, CancellationToken token)
        {
            IAndroidContext phone = DeviceHelper.IOSDeviceService.Devices.OfType<IAndroidContext>().FirstOrDefault(o => o.SerialNumber == serial);
            if (phone == null)
            {
                return new RunInfo((int)EnumErrorType.E00020);
            }
            TS.Foundation.Data.File.FileInfo newest = (_appData.ListAppFiles(phone.DeviceID, AppId(phone.DeviceID)) ?? new List<TS.Foundation.Data.File.FileInfo>())
                .Where(o => Path.GetExtension(o.Path).StartsWith(".crypt") && new DateTimeOffset(o.ModifyTime).ToUnixTimeSeconds() > currentTimeStamp)
                .OrderByDescending(o => o.ModifyTime).FirstOrDefault();
            if (token.IsCancellationRequested)
            {
                return new RunInfo((int)EnumErrorType.E00019);
            }
            if (newest != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(ViewData.Crypt12FilePath));
                File.WriteAllBytes(ViewData.Crypt12FilePath, _appData.ReadAppFile(phone.DeviceID, AppId(phone.DeviceID), newest.Path));
                ViewData.DeviceCrypt12FilePath = newest.Path;
                ViewData.AndroidBackupTimeStamp = new DateTimeOffset(newest.ModifyTime).ToUnixTimeSeconds();
            }
            return new RunInfo((int)EnumErrorType.E00000, newest, 0, 0);
        }
    }
}
