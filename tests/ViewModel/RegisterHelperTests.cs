/*
 * Checks how GetTrialCount combines a function's count in Trail.config with the registration
 * state. With no file, the count is 0. The written file holds 7, -3 and a value that is not a
 * number. A negative value, an unreadable value and a missing key are all expected to give 0. When
 * the registration covers the caller, -1 is returned; otherwise the stored count is.
 */
using System;
using System.IO;
using ICareFone.ViewModel.Helpers;
using TS.Common.Helper;
using Xunit;

namespace Tests.ViewModel
{
    /// <summary>
    /// Shares the non-parallel collection because the transfer test writes the same Trail.config.
    /// </summary>
    [Collection("Shared folders and trial counts")]
    public class RegisterHelperTests
    {
        [Fact]
        public void GetTrialCount_UnlimitedWhenRegistered_ElseTheStoredCount()
        {
            string config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Trail.config");
            // Checked before the file is written, so it depends on no Trail.config being left in
            // the base directory.
            Assert.Equal(0, RegisterHelper.GetTrialCount(TrailDialogCallerType.MediaToiTunes, FunctionRegisterState.NoRegisted));
            File.WriteAllText(config, "<configuration><appSettings>" +
                "<add key=\"TransportToiTunesRemaindFiles\" value=\"7\" />" +
                "<add key=\"TransprotToiDeviceRemaindFiles\" value=\"-3\" />" +
                "<add key=\"RestoreRemaindFiles\" value=\"many\" /></appSettings></configuration>");
            try
            {
                Assert.Equal(7, RegisterHelper.GetTrialCount(TrailDialogCallerType.MediaToiTunes, FunctionRegisterState.NoRegisted));
                // The stored -3 is expected to read as 0.
                Assert.Equal(0, RegisterHelper.GetTrialCount(TrailDialogCallerType.MediaToiDevice, FunctionRegisterState.NoRegisted));
                // The value "many" cannot be parsed and reads as 0.
                Assert.Equal(0, RegisterHelper.GetTrialCount(TrailDialogCallerType.BackupRestore, FunctionRegisterState.NoRegisted));
                // The file has no key for Manager, so its count is 0.
                Assert.Equal(0, RegisterHelper.GetTrialCount(TrailDialogCallerType.Manager, FunctionRegisterState.NoRegisted));

                Assert.Equal(-1, RegisterHelper.GetTrialCount(TrailDialogCallerType.MediaToiTunes, FunctionRegisterState.RegistedAll));
                // A manager-only registration does not cover BackupRestore, so the stored count is
                // used. A transfer-only registration does cover it and answers -1.
                Assert.Equal(0, RegisterHelper.GetTrialCount(TrailDialogCallerType.BackupRestore, FunctionRegisterState.RegistedOnlyManager));
                Assert.Equal(-1, RegisterHelper.GetTrialCount(TrailDialogCallerType.BackupRestore, FunctionRegisterState.RegistedOnlyTransfer));
                // A transfer-only registration does not cover the iTunes export, so the stored 7
                // comes back.
                Assert.Equal(7, RegisterHelper.GetTrialCount(TrailDialogCallerType.MediaToiTunes, FunctionRegisterState.RegistedOnlyTransfer));
            }
            finally
            {
                File.Delete(config);
            }
        }
    }
}
