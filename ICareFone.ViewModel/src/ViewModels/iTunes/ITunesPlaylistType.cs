using TS.Foundation.Data.Media;

namespace ICareFone.ViewModel.ViewModels.iTunes
{
    /// <summary>
    /// Kinds of a local iTunes playlist as the media views group them.
    /// </summary>
    public static class ITunesPlaylistType
    {
        /// <summary>
        /// A playlist the user made, which belongs to no media kind.
        /// </summary>
        public const MediaPlaylistType NotBelong = MediaPlaylistType.iTunesPlaylist;
    }
}
