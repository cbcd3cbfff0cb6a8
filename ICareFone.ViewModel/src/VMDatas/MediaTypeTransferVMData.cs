using System.Collections.Generic;
using ICareFone.ViewModel.Enums;
using TS.Foundation.Data.Media;

namespace ICareFone.ViewModel.VMDatas
{
    /// <summary>
    /// Transfer state for one media type, with counts drawn from the source list of the current
    /// direction.
    /// </summary>
    public class MediaTypeTransferVMData : TransferVMData
    {
        private bool _isSelected;
        /// <summary>
        /// Selected optional mediatype to transfer
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        private string _deviceID;
        /// <summary>
        /// Current device id
        /// </summary>
        public string DeviceID
        {
            get
            {
                return _deviceID;
            }
            set
            {
                _deviceID = value;
                OnPropertyChanged("DeviceID");
            }
        }

        private MediaType _mediaType;
        /// <summary>
        /// The type of media
        /// </summary>
        public MediaType MediaType
        {
            get { return _mediaType; }
            set
            {
                _mediaType = value;
                OnPropertyChanged("MediaType");
            }
        }

        /// <summary>
        /// The total media count
        /// </summary>
        public override int TotalCount
        {
            // When sending to the computer, the count comes from DeviceMedias, otherwise from
            // iTunesMedias; the base setter's stored value is not used.
            get
            {
                // The lists change without notice, so TotalCount bindings are not refreshed when
                // items are added.
                return TransferType == EnumTransferType.DeviceToITunes ? DeviceMedias.Count : iTunesMedias.Count;
            }            
        }

        private long _totalsize;

        /// <summary>
        /// The total size of media file.
        /// </summary>
        public long TotalSize
        {
            get { return _totalsize; }
            set
            {
                _totalsize = value;
                OnPropertyChanged("TotalSize");
            }
        }

        /// <summary>
        /// Device media list
        /// </summary>
        public List<DeviceMediaItem> DeviceMedias { get; } = new List<DeviceMediaItem>();

        /// <summary>
        /// ITunes media list
        /// </summary>
        public List<LocalMediaItem> iTunesMedias { get; } = new List<LocalMediaItem>();

        /// <summary>
        /// Local playlist
        /// </summary>
        public List<LocalMediaPlaylist> ItunesPlaylists { get; private set; } = new List<LocalMediaPlaylist>();

        /// <summary>
        /// Device playlist
        /// </summary>
        public List<DeviceMediaPlaylist> DevicePlaylists { get; private set; } = new List<DeviceMediaPlaylist>();
    }
}
