/*
 * A file item that wraps a voice recording. Name and FileSize read from Info, so Info must be set
 * first. Type is fixed as Voice and ThumbnailPath is always empty. Format, Size and Duration are
 * not overridden and keep the base values.
 */
using TS.Foundation.Data.Attachment;
using TS.Foundation.Data.Voice;
using TS.Foundation.Helper;

namespace ICareFone.ViewModel.VMDataModels.BackupDataModels
{
    public class BackupVoicememoInfo : BackupFileInfo
    {
        private VoiceInfoWrapper _Info;
        public VoiceInfoWrapper Info
        {
            get { return _Info; }
            set { _Info = value; OnPropertyChanged("Info"); }
        }

        public override string Name
        {
            get
            {
                return Info.Name;
            }
        }

        public AttachmentType Type
        {
            get
            {
                return AttachmentType.Voice;
            }
        }


        public override string ThumbnailPath
        {
            get
            {
                return string.Empty;
            }
        }

        public override long FileSize => Info.Size;
    }
}
