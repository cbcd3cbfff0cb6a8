/*
 * Drives the driver-package download and install through its view model and reads the outcome from
 * two static ProcessViewModelBase events: the run's result and each step that ended. The package
 * address is a process-wide AppContext setting pointing at a loopback listener. The first request
 * gets 404 and the second gets three bytes. A failed download must end only the update step, with
 * the failure code. A good one must end the update step and then the install step, both with 0.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ICareFone.ViewModel;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels;
using TS.Foundation.Data;
using Xunit;

namespace Tests.Menu
{
    /// <summary>
    /// The Apple driver install (EmptyView.UpdateiTunes): download from the package address, then
    /// install; a failed download ends the run with its code and installs nothing.
    /// </summary>
    [Collection("Menu")]
    public class PackageITunesTests
    {
        [Fact]
        public async Task DownloadAndInstall_DownloadsThenInstalls_AndStopsAtAFailedDownload()
        {
            using (var listener = Loopback.Listen(out string address))
            {
                // Holds the (operation, code) pairs for the two package steps only; other
                // operations ending meanwhile are left out. Writes to the list are locked, and the
                // asserts read it only after the result has arrived.
                var ended = new List<(EnumOperateType_Transfer, int)>();
                var result = new TaskCompletionSource<int>();
                System.Action<EnumOperateType_Transfer, RunInfo> onEnded = (op, r) =>
                {
                    if (op == EnumOperateType_Transfer.UpdateIOSSupportTool || op == EnumOperateType_Transfer.InstallIOSSupportTool)
                    {
                        lock (ended) ended.Add((op, r.Code));
                    }
                };
                var vm = new PackageITunesViewModel<ViewDataBase>();
                // The result event is shared by all view models, so it is filtered on this view
                // model's ViewData. TrySetResult ignores any further result after the first.
                System.Action<RunInfo> onResult = r => { if (r.Obj == vm.ViewData) result.TrySetResult(r.Code); };
                // Both handlers are static subscriptions that outlive the test, so the finally
                // block removes them even when an assert fails.
                ProcessViewModelBase.VMActionProcessEnded += onEnded;
                ProcessViewModelBase.VMActionResult += onResult;
                try
                {
                    System.AppContext.SetData("ICareFone.ViewModel.DriverPackage", address + "iTunes64.msi");

                    vm.DownloadAndInstall(true);
                    var context = await listener.GetContextAsync().WaitAsync(System.TimeSpan.FromSeconds(30));
                    context.Response.StatusCode = 404;
                    context.Response.Close();
                    // A 404 download must end the run with 100011, and the update step must be the
                    // only one that ended.
                    Assert.Equal(100011, await result.Task);
                    Assert.Equal(new[] { (EnumOperateType_Transfer.UpdateIOSSupportTool, 100011) }, ended);

                    ended.Clear();
                    // A new completion source is needed because the first is already completed and
                    // would hand back its old code.
                    result = new TaskCompletionSource<int>();
                    vm.DownloadAndInstall(true);
                    context = await listener.GetContextAsync();
                    // The body is only three bytes, yet the test expects the install step to
                    // follow and end with 0.
                    context.Response.OutputStream.Write(new byte[] { 1, 2, 3 }, 0, 3);
                    context.Response.Close();
                    Assert.Equal(0, await result.Task);
                    Assert.Equal(new[] { (EnumOperateType_Transfer.UpdateIOSSupportTool, 0), (EnumOperateType_Transfer.InstallIOSSupportTool, 0) }, ended);
                }
                finally
                {
                    ProcessViewModelBase.VMActionProcessEnded -= onEnded;
                    ProcessViewModelBase.VMActionResult -= onResult;
                }
            }
        }
    }
}
