/*
 * Drives the two transfer view models end to end against real files: songs are registered with the
 * device media manager, scanned and moved into the library by the device-to-library view model,
 * then scanned and moved to another phone by the library-to-device view model. Scan and Transfer
 * report their results through the static VMActionResult event, so the test waits on one
 * AutoResetEvent that the handler sets for either view model's data. Trial allowances are read
 * from a Trail.config next to the test binary, and the test rewrites that file between steps to
 * change how many files each direction may move. DirectoryHelper.AppProductName and that config
 * are shared by the whole process, so the class runs in a non-parallel collection and restores
 * both in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewModels;
using ICareFone.ViewModel.ViewModels.iTunes;
using ICareFone.ViewModel.VMDatas;
using TS.Common.Helper;
using TS.Foundation.Data.Media;
using TS.Service.ManagerEncaps;
using Xunit;

namespace Tests.ViewModel
{
    /// <summary>
    /// These change the program's folders (DirectoryHelper.AppProductName) or read the trial count
    /// with the live licence state, which another test class changes for a moment: they run alone.
    /// </summary>
    [CollectionDefinition("Shared folders and trial counts", DisableParallelization = true)]
    public class TrialCountCollection
    {
    }

    /// <summary>
    /// Shares this collection with SocialAppsHelperTests, so the two never run while the other has
    /// AppProductName redirected.
    /// </summary>
    [Collection("Shared folders and trial counts")]
    public class ITunesTransferTests
    {
        [Fact]
        public void DeviceToITunes_ExportsTheNewSongsUpToTheTrialCount()
        {
            // A Guid in "N" form gives each run its own folder, so leftovers from an earlier run
            // cannot add files to the counts asserted below.
            string root = Path.Combine(Path.GetTempPath(), "itunes-" + Guid.NewGuid().ToString("N"));
            // With the allowance set to 2 here, the first transfer moves only two of the three
            // songs, which is what the SuccessCount of 2 checks.
            string config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Trail.config");
            Directory.CreateDirectory(root);
            string[] songs = Enumerable.Range(1, 3).Select(i => Path.Combine(root, "song" + i + ".mp3")).ToArray();
            for (int i = 0; i < songs.Length; i++)
            {
                // The sizes are 10, 20 and 30 bytes (i = 0, 1, 2), and later steps use the size to
                // tell which songs were moved.
                File.WriteAllBytes(songs[i], new byte[10 * (i + 1)]);
            }
            File.WriteAllText(config, "<configuration><appSettings><add key=\"TransportToiTunesRemaindFiles\" value=\"2\" /></appSettings></configuration>");
            string product = DirectoryHelper.AppProductName;
            // The old value is kept in product and restored in finally, because every later user
            // of DirectoryHelper in this process would otherwise see the temporary folder.
            DirectoryHelper.AppProductName = Path.Combine(root, "app");
            // An AutoResetEvent clears itself when a WaitOne returns, so the same event can gate
            // each step in turn, and a Set that arrives before WaitOne is not lost.
            var done = new AutoResetEvent(false);
            var viewModel = new DeviceToITunesViewModel<MediaTypeTransferVMData>("itunes-dev");
            var toPhone = new ITunesToDeviceViewModel<MediaTypeTransferVMData>("itunes-phone");
            // Releases the wait only for results from these two view models' data, so results
            // raised by other view models do not end a step early.
            Action<ICareFone.ViewModel.Enums.EnumResultType, VMDataBase> ended = (r, d) => { if (d == viewModel.ViewData || d == toPhone.ViewData) done.Set(); };
            ViewModelBase.VMActionResult += ended;
            try
            {
                // Registers the files as music under the same device id the view model was built
                // with, so the first Scan finds all three.
                IoC.GetOrNewSigton<DeviceMediaManager>(true).AddMediaItem("itunes-dev", (int)MediaType.MediaMusic, 0, songs);

                viewModel.Scan();
                // WaitOne returns false if no result arrives within 30 seconds, which fails the
                // test instead of hanging it.
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(30)));
                var music = viewModel.MediaTypeTransferViewModels.Single(vm => vm.ViewData.MediaType == MediaType.音乐).ViewData;
                Assert.Equal(3, music.DeviceMedias.Count);
                // The test expects the scan to select the music entry, so Transfer moves it
                // without further setup.
                Assert.True(music.IsSelected);

                viewModel.Transfer();
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(30)));
                Assert.Equal(2, music.SuccessCount);
                Assert.Equal(2, Directory.GetFiles(DirectoryHelper.ITunesFilesFolder).Length);
                // Using up both allowed files is expected to bring the remaining trial count to
                // zero.
                Assert.Equal(0, RegisterHelper.GetTrialCount(TrailDialogCallerType.MediaToiTunes, FunctionRegisterState.NoRegisted));

                // The two songs now in the library are listed and moved to another phone (within both trial
                // counts); a rescan offers only the third.
                File.WriteAllText(config, "<configuration><appSettings><add key=\"TransportToiTunesRemaindFiles\" value=\"1\" /><add key=\"TransprotToiDeviceRemaindFiles\" value=\"2\" /></appSettings></configuration>");
                toPhone.Scan();
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(30)));
                var library = toPhone.MediaTypeTransferViewModels.Single(vm => vm.ViewData.MediaType == MediaType.音乐).ViewData;
                // Sizes 10 and 20 show that the library holds the first two songs and not the
                // 30-byte one.
                Assert.Equal(new long[] { 10, 20 }, library.iTunesMedias.Select(m => m.FileSize).OrderBy(s => s));
                toPhone.Transfer();
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(30)));
                Assert.Equal(2, library.SuccessCount);
                Assert.Equal(0, library.DuplicateCount);

                viewModel.Scan();
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(30)));
                // The rescan on the same view model is expected to drop the two exported songs and
                // offer only the 30-byte one.
                Assert.Equal(30, Assert.Single(music.DeviceMedias).FileSize);

                // Moving that last song (within the trial count left) moves all the scan offered.
                viewModel.Transfer();
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(30)));
                Assert.Equal(0, music.ResultValue);
            }
            finally
            {
                // The event is static, so a handler left attached would keep this test's view
                // models alive and react to results from later tests.
                ViewModelBase.VMActionResult -= ended;
                DirectoryHelper.AppProductName = product;
                File.Delete(config);
                Directory.Delete(root, true);
            }
        }

        /// <summary>
        /// The phone-to-iTunes scan keeps a song already in the library only for a phone playlist the library lacks.
        /// </summary>
        [Fact]
        public void HasExtraName_OnlyForAPhonePlaylistMissingInTheLibrary()
        {
            var phone = new List<DeviceMediaPlaylist> { new DeviceMediaPlaylist { Name = "Road" } };
            var library = new List<LocalMediaPlaylist> { new LocalMediaPlaylist { Name = "Gym" }, new LocalMediaPlaylist { Name = "Road" } };
            Assert.False(ConvertHelper.HasExtraName(phone, library));
            phone.Add(new DeviceMediaPlaylist { Name = "Sleep" });
            Assert.True(ConvertHelper.HasExtraName(phone, library));
        }
    }
}
