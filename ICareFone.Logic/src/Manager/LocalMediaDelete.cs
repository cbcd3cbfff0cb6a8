/*
 * Removes media items from a playlist or from the library, and deletes playlists, by forwarding to
 * the local media manager from the base class. No argument is checked here: ids go to the manager
 * as given, and its code comes back unchanged.
 */
namespace ICareFone.Logic.Manager
{
    public class LocalMediaDelete : LocalMediaManagerBase
    {
        /// <summary>
        /// 在播放列表中删除文件
        /// </summary>
        /// <param name="mediaid">媒体剪辑Id</param>
        /// <returns>0-成功，非0－失败</returns>
        public int RemoveMediaItem(int mediaid, long mediaPid)
        {
            return _iLocalMediaManager.RemoveMediaItem(mediaid, mediaPid);
        }
        /// <summary>
        /// 从媒体库中删除媒体文件
        /// </summary>
        /// <param name="mediaType">媒体剪辑类型</param>
        /// <param name="mediaId">媒体剪辑Id</param>
        /// <returns>0-成功，非0－失败</returns>
        public int RemoveMediaItemFromLibrary(int mediaType, long mediaId)
        {         
            return _iLocalMediaManager.RemoveMediaItemFromLibrary(mediaType, mediaId);
        }

        /// <summary>
        /// 删除列表
        /// </summary>
        /// <param name="mediaType">剪辑类型</param>
        /// <returns>0-成功，非0－失败</returns>
        public int RemoveMediaPlaylist(int mediaType, long playlistId)
        {
            return _iLocalMediaManager.RemoveMediaPlaylist(mediaType, playlistId);
        }
    }
}
