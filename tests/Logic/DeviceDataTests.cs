/*
 * Imports media, books and bookmarks onto device IDs that need no real device, then checks what
 * separate get and delete manager instances see afterwards. Files are written to the temp folder,
 * and the book and bookmark tests use a random device ID. The tests pin down that counts and
 * result lists belong to the instance that did the work. A second query or delete on another
 * instance leaves them unchanged.
 */
using System.Collections.Generic;
using System.IO;
using ICareFone.Logic.Manager;
using TS.Foundation.Data.Bookmark;
using TS.Foundation.Data.Media;
using Xunit;

namespace Tests.Logic
{
    public class DeviceDataTests
    {
        [Fact]
        public void MediaImportedToADevice_IsListedUntilDeleted()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".mp3");
            File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
            var item = new DeviceMediaItem { FilePath = file };
            var import = new MediaImport();

            Assert.Equal(0, import.AddMediaItem("media-device", MediaType.MediaMusic, new List<DeviceMediaItem> { item }, 3));
            Assert.Equal(1, import.SuccedCount);

            var get = new MediaGet();
            Assert.Equal(0, get.QueryMediaItem("media-device", MediaType.MediaMusic));
            // The single listed song must carry the Id of the item that was imported.
            Assert.Equal(item.Id, Assert.Single(get.TypedMedias[MediaType.MediaMusic]).Id);

            Assert.Equal(0, new MediaDelete().RemoveMediaItem("media-device", MediaType.MediaMusic, new List<long> { item.Id }));
            // Queries again on the same object after the delete. The music category must then be
            // gone from TypedMedias, not just left with an empty list.
            get.QueryMediaItem("media-device", MediaType.MediaMusic);
            Assert.Empty(get.TypedMedias);
        }

        [Fact]
        public void BookImportedToADevice_IsListedOnlyByTheQueryOfEachBookGet()
        {
            string device = Path.GetRandomFileName();
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".epub");
            File.WriteAllBytes(file, new byte[] { 1, 2 });
            Assert.Equal(0, new BookImport().ImportBook(device, file));

            var first = new BookGet();
            Assert.Equal(0, first.QueryBooks(device));
            // A second BookGet queries the same device. Its result must not be added to the first
            // instance's Books.
            Assert.Equal(0, new BookGet().QueryBooks(device));

            Assert.Equal(Path.GetFileName(file), Assert.Single(first.Books).Name);
        }

        [Fact]
        public void BookmarkDelete_CountsOnlyTheDeletesItStarted()
        {
            string device = Path.GetRandomFileName();
            new BookmarkImport().ImportBookmarks(device, new List<BookmarkInfoWrapper> { new BookmarkInfoWrapper { Name = "News" } });
            // Made before the delete and never used, so its zero counts show that the counts are
            // kept per instance.
            var earlier = new BookmarkDelete();
            var delete = new BookmarkDelete();

            Assert.Equal(0, delete.DeleteBookmarks(device, new List<string> { "News" }));

            // One bookmark deleted, counted both as a bookmark and in the overall success count.
            Assert.Equal((1, 1), (delete.BookmarkSuccedCount, delete.SuccedCount));
            Assert.Equal((0, 0), (earlier.BookmarkSuccedCount, earlier.SuccedCount));
        }
    }
}
