/*
 * Selectable list entry around an AttachmentInfoWrapper, exposing its size, an image path that is
 * set only for photos, and a creation date string.
 */
using System;

using TS.Foundation.Data.Attachment;
using TS.Foundation.Data;

namespace ICareFone.ViewModel.VMDataModels.BackupDataModels
{
    public class BackupAttachmentInfo : SelectableItemBase
    {
        private AttachmentInfoWrapper _Info;

        public AttachmentInfoWrapper Info
        {
            get { return _Info; }
            set
            {
                _Info = value;
                OnPropertyChanged("Info");
            }
        }

        public override long FileSize { get { return Info.Size; } }
        public string ImageFilePath
        {
            get 
            {
                if (Info.Type == AttachmentType.Photo)
                    return Info.Path;
                else
                    return string.Empty;
            }
        }
        /// <summary>
        /// The setter ignores its value and only raises a change notice; the text comes from
        /// Info.Date's default ToString.
        /// </summary>
        public string DateCreated { get { return Info.Date.ToString(); } set { OnPropertyChanged("DateCreated"); } }
    }
}
