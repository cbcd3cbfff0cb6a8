// Stand-in for the maker's TS.Foundation.Data.Media.DeviceMediaType (not published): the kind of a
// media file on a device. Callers convert it to and from MediaType without a cast, and from an int
// with one, so it is a value that carries a MediaType.
namespace TS.Foundation.Data.Media
{
    public struct DeviceMediaType
    {
        private readonly MediaType _value;

        private DeviceMediaType(MediaType value)
        {
            _value = value;
        }

        public static readonly DeviceMediaType AudioBook = MediaType.BookAudio;
        public static readonly DeviceMediaType Podcasts = MediaType.MediaPodcast;
        public static readonly DeviceMediaType Video = MediaType.MediaVideo;

        public static implicit operator MediaType(DeviceMediaType type)
        {
            return type._value;
        }

        public static implicit operator DeviceMediaType(MediaType type)
        {
            return new DeviceMediaType(type);
        }

        public static explicit operator DeviceMediaType(int type)
        {
            return new DeviceMediaType((MediaType)type);
        }
    }
}
