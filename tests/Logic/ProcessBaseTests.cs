/*
 * Tests shared behaviour of the media and app operation classes. The first test imports three
 * items, one without a file, and checks the progress values and the success and failure counts. It
 * then has a PhotoDelete whose start callback refuses and checks the error code. The second test
 * writes a minimal .ipa zip whose Info.plist carries an id and version 2.1, installs it, and
 * compares versions against it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using ICareFone.Logic.Manager;
using TS.Foundation.Data.Media;
using Xunit;

namespace Tests.Logic
{
    public class ProcessBaseTests
    {
        [Fact]
        public void Progress_CountsEachItemAndARefusedStartReturns100018()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            var items = new List<LocalMediaItem>();
            foreach (string name in new[] { "a.mp3", "b.mp3" })
            {
                File.WriteAllBytes(Path.Combine(folder, name), new byte[1]);
                items.Add(new LocalMediaItem { FilePath = Path.Combine(folder, name) });
            }
            // This path has no file behind it, so the import counts it as the one failure.
            items.Add(new LocalMediaItem { FilePath = Path.Combine(folder, "missing.mp3") });
            var progress = new List<double>();
            var import = new LocalMediaImport { ActionProgressUpdated = (value, info) => progress.Add(value) };

            import.AddMediaItemsToiTunes(MediaPlaylistType.ALL, items);

            // Only the two existing files report progress, each as items done over the three given
            // (1/3, then 2/3); the missing file adds no value.
            Assert.Equal(new[] { 1 / 3.0, 2 / 3.0 }, progress);
            Assert.Equal(2, import.SuccedCount);
            Assert.Equal(1, import.FailedCount);
            // FuncProcessStarted returning false refuses the start, so DeletePhotos returns
            // 100018.
            var delete = new PhotoDelete { FuncProcessStarted = operation => false };
            Assert.Equal(100018, delete.DeletePhotos("photo-device", new List<string> { "uuid" }, null));
        }

        [Fact]
        public void AppVersionCompare_IsTrueUpToTheInstalledVersion()
        {
            string ipa = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".ipa");
            using (ZipArchive zip = ZipFile.Open(ipa, ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry("Payload/Demo.app/Info.plist").Open()))
            {
                writer.Write("<plist><dict><key>CFBundleIdentifier</key><string>com.example.demo</string>"
                    + "<key>CFBundleShortVersionString</key><string>2.1</string></dict></plist>");
            }
            var apps = new AppInstall();

            Assert.Equal(0, apps.InstallApp("app-device", ipa));

            // The comparison is true for the installed 2.1 and false for 2.2, which is above it;
            // an id that was never installed gives false even with a null version.
            Assert.True(apps.AppVersionCompare("app-device", new Version(2, 1), "com.example.demo"));
            Assert.False(apps.AppVersionCompare("app-device", new Version(2, 2), "com.example.demo"));
            Assert.False(apps.AppVersionCompare("app-device", null, "com.example.other"));
        }
    }
}
