/*
 * A selectable photo or video item that wraps a PhotoInfo. ThumbnailPath probes the file system
 * for an image to show. Duration renders seconds as hh:mm:ss. Template returns a label chosen from
 * PhotoSite, AlbumOptions and the uniform-type flags, which is computed once and then cached.
 */
using TS.Foundation.Data.Photo;
using System;
using TS.Foundation.Helper;
using static TS.Foundation.Data.Photo.PhotoInfo;

namespace ICareFone.ViewModel.VMDataModels.BackupDataModels
{
    public class BackupPhotoInfo : SelectableItemBase
    {
        /// <summary>
        /// Cache for GetTemplate; an empty value means it has not been computed yet.
        /// </summary>
        private string _template = "";

        #region Constructor

        public BackupPhotoInfo(PhotoInfo info)
        {
            this.Photo = info;
        }

        #endregion Constructor

        #region Properties

        public string ThumbnailPath
        {
            get
            {
                // Checks for the thumbnail first, then the local copy, on every read. If neither
                // exists, Photo.Path is returned without a check.
                if (System.IO.File.Exists(Photo.ThumbPath))
                {
                    return Photo.ThumbPath;
                }
                else if (System.IO.File.Exists(this.Photo.LocalPath))
                {
                    return Photo.LocalPath;
                }
                else
                {
                    return Photo.Path;
                }
            }
        }

        public string Duration
        {
            get
            {

                // Duration is taken as seconds here, so 3661 gives 01:01:01. Zero gives 00:00:00
                // rather than null.
                return string.Format(
                    "{0:D2}:{1:D2}:{2:D2}",
                    (int)(Photo.Duration / 3600),
                    (int)((Photo.Duration % 3600) / 60),
                    (int)(Photo.Duration % 60));
            }
        }

        public DateTime DateCreated
        {
            // Drops the time of day and keeps midnight of the creation date.
            get { return Photo.DateTimeCreated.Date; }
        }

        public PhotoInfo Photo { get; set; }
        public uint AlbumOptions { get; set; }
        public override long FileSize => (long)Photo.ImageSize;
        public string Template
        {
            get
            {
                return GetTemplate();
            }
        }
        #endregion Properties

        #region Private Method

        private string GetTemplate()
        {
            if (!string.IsNullOrEmpty(_template))
            {
                return _template;
            }

            // "Error" is the value when no branch matches, and since it is non-empty it is cached
            // like any other label. The first match wins, so an iCloud video is labelled "iCloud".
            // Changes to AlbumOptions after the first read have no effect.
            _template = "Error";

            if (Photo.PhotoSite == PhotoSite.libraryiCloud)
            {
                _template = "iCloud";
            }
            else if ((AlbumOptions & (uint)EnumOptions.Timelapse) != 0)
            {
                _template = "TimeLapse";
            }
            else if ((AlbumOptions & (uint)EnumOptions.Slomo) != 0)
            {
                _template = "Slomo";
            }
            else if ((Photo.UniformType & emUniformType.UniformPanoType) != 0)
            {
                _template = "PANO";
            }
            else if ((Photo.UniformType & emUniformType.UniformLiveType) != 0)
            {
                _template = "LIVE";
            }
            else if ((Photo.UniformType & emUniformType.UniformGIFType) != 0)
            {
                _template = "GIF";
            }
            else if ((Photo.UniformType & emUniformType.UniformVideoType1) != 0
                   || (Photo.UniformType & emUniformType.UniformVideoType2) != 0
                   ||(Photo.UniformType & emUniformType.UniformVideoType8) != 0
                   || Photo.Kind == emPhotoType.Video)
            {
                _template = "Video";
            }

            return _template;
        }

        #endregion Private Method
    }
}
