// Stand-in for the maker's TS.Foundation.Data.Photo.PhotoInfo (not published): a photo or video in a backup or on a device (Path is its device path).
using System;
using System.Collections.Generic;

namespace TS.Foundation.Data.Photo
{
    public class PhotoInfo
    {
        public enum emPhotoType
        {
            Image,
            Video
        }

        /// <summary>
        /// The UniformType bits that mark a kind of photo.
        /// </summary>
        public static class emUniformType
        {
            public const UniformType UniformGIFType = UniformType.gif;
            public const UniformType UniformVideoType1 = UniformType.mov;
            public const UniformType UniformVideoType2 = (UniformType)32;
            public const UniformType UniformVideoType8 = (UniformType)64;
            public const UniformType UniformPanoType = (UniformType)128;
            public const UniformType UniformLiveType = (UniformType)256;
        }

        public ulong PhotoID { get; set; }

        public string Uuid { get; set; }

        public string Title { get; set; }

        public string PhotoName { get; set; }

        public string Path { get; set; }

        public string LocalPath { get; set; }

        public string ThumbPath { get; set; }

        public string AdjustPath { get; set; }

        public ulong Adjustments { get; set; }

        public ulong DataSize { get; set; }

        public ulong ImageSize { get; set; }

        public long DateCreated { get; set; }

        public DateTime DateTimeCreated { get; set; }

        public double Duration { get; set; }

        public emPhotoType Kind { get; set; }

        public UniformType UniformType { get; set; }

        public PhotoSite PhotoSite { get; set; }

        public PhotoAlbumType AlbumType { get; set; }

        public Dictionary<string, PhotoAlbumType> AlbumUuids { get; set; }

        public List<PhotoAlbum> Albums { get; set; }
    }
}
