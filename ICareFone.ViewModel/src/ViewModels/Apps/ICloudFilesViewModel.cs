using ICareFone.ViewModel.VMDatas;
using ICareFone.ViewModel.ViewDataItemModels;
using System;
using System.Collections.Generic;
using TS.Foundation.Apps.SocialApps.Cloud;
using TS.Foundation.Data;
using TSCommon.iCloud;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// Sign-in to iCloud (with the two-step code when the account asks for it) and the backups the
    /// account holds. A sign-in that went through ends with StartAuthProcess, after which the views
    /// list the backups; DecryptBackup hands the one chosen on (PreDownloadiCloudFiles).
    /// </summary>
    public class ICloudFilesViewModel<T> : ProcessViewModelBase<ListItemsVMData<T>>
        where T : FileModel, new()
    {
        public event Action<EnumOperateType_Transfer, RunInfo> RunCompleted;

        public void Login(string account, string password)
        {
            SignIn(EnumOperateType_Transfer.through, () => CloudBackupStore.ICloud.SignIn(account, password));
        }

        /// <summary>The code the user's device shows.</summary>
        public void DoubleVerifyCode(string code)
        {
            SignIn(EnumOperateType_Transfer.icloudToPCDoubleVerify, () => CloudBackupStore.ICloud.VerifyCode(code));
        }

        /// <summary>The code sent to the trusted phone.</summary>
        public void ValidatePhoneNumber(string code)
        {
            SignIn(EnumOperateType_Transfer.icloudToPCDoubleVerifyPhoneVerify, () => CloudBackupStore.ICloud.VerifyCode(code));
        }

        /// <summary>Sends the code by SMS or voice (EnumDoubleVerify) to the trusted phone, whose number it gives.</summary>
        public RunInfo SendVerifyCode(int type, ref string number)
        {
            int code = CloudBackupStore.ICloud.SendCode(out number);
            return new RunInfo(code == 0 ? (int)EnumBugCode.Ok : code, ViewData, 0, 0);
        }

        /// <summary>Sends the code to the user's devices again.</summary>
        public void SendSecurityCode()
        {
            string number;
            int code = CloudBackupStore.ICloud.SendCode(out number);
            RunCompleted?.Invoke(EnumOperateType_Transfer.icloudToPCDoubleVerifyResendCode, new RunInfo(code, ViewData, 0, 0));
        }

        public void SetData(List<T> files)
        {
            ViewData.Items.Clear();
            ViewData.Items.AddRange(files);
        }

        public void DecryptBackup()
        {
            RunInBackground(() =>
            {
                int code = RunStep(EnumOperateType_Transfer.PreDownloadiCloudFiles, () => 0);
                RunCompleted?.Invoke(EnumOperateType_Transfer.ChoseBackupData, new RunInfo(code, ViewData, 0, 0));
                return code;
            });
        }

        private void SignIn(EnumOperateType_Transfer oper, Func<int> signIn)
        {
            RunInBackground(() =>
            {
                int code = RunStep(oper, signIn);
                RunCompleted?.Invoke(oper, new RunInfo(code, ViewData, 0, 0));
                return code == 0 ? RunStep(EnumOperateType_Transfer.StartAuthProcess, () => 0) : code;
            });
        }
    }
}
