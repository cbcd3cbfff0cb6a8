/*
 * Adapts an AppFileInfo from a backup into the BackupFileInfo shape, working out the name, format,
 * size and thumbnail from Info on each read. Every derived getter reads through Info, so Info must
 * be set before any of them is read.
 */
using System;

using TS.Foundation.Data.Attachment;
using TS.Foundation.Data;
using TS.Foundation.Data.AppFile;

namespace ICareFone.ViewModel.VMDataModels.BackupDataModels
{
    public class BackupAppFileInfo : BackupFileInfo
    {
        private AppFileInfo _Info;
        private string _Duration;

        public AppFileInfo Info
        {
            get { return _Info; }
            set
            {
                _Info = value;
                OnPropertyChanged("Info");
            }
        }

        public override string Duration
        {
            get { return _Duration; }
            set
            {
                _Duration = value;
                OnPropertyChanged("Duration");
            }
        }

        public override string Name
        {
            get
            {
                return Info.Title;
            }
        }

        /// <summary>
        /// Doc files map to AttachmentType.Photo and Video files to Video; every other file type
        /// gives Unknown.
        /// </summary>
        public AttachmentType Type
        {
            get
            {
                if (Info.FileType == AppFileType.Doc)
                    return AttachmentType.Photo;
                else if (Info.FileType == AppFileType.Video)
                    return AttachmentType.Video;
                else
                    return AttachmentType.Unknown;
            }
        }

        public override string Format
        {
            get
            {
                // Format is the upper-cased extension of the title including its dot, e.g.
                // "clip.mov" gives ".MOV".
                return GetExtent(Info.Title);
            }
        }

        public override string Size
        {
            get
            {
                return FormattedSize(Info.Size);
            }
        }

        public override string ThumbnailPath
        {
            get
            {
                // Doc and Video files both pass this check through Type's mapping and return
                // LocalPath; any other file type gets an empty string.
                if (Type == AttachmentType.Video || Type == AttachmentType.Photo)
                    return Info.LocalPath;
                else
                    return string.Empty;
            }
        }

        public override long FileSize
        {
            get
            {
                return Info.Size;
            }
        }
    }
}
