/*
 * Wraps a PhotoAlbum as a selectable item. The constructor stores only the album, so callers set
 * ThumbnailPath and Count separately.
 */
using TS.Foundation.Data.Photo;
using TS.Foundation.Helper;

namespace ICareFone.ViewModel.VMDataModels.BackupDataModels
{
    public class BackupAlbumInfo : SelectableItemBase
    {
        #region Constructor

        public BackupAlbumInfo(PhotoAlbum info)
        {
            this.Album = info;
        }

        #endregion Constructor

        #region Properties

        public PhotoAlbum Album { get; set; }
        public string ThumbnailPath { get; set; }
        public int Count { get; set; }

        #endregion Properties
    }
}
