// Stand-in for the maker's TS.Foundation.IMediaAnalysizer (not published): reads the length of a media file.
namespace TS.Foundation
{
    public interface IMediaAnalysizer
    {
        /// <summary>
        /// Duration in seconds, 0 when unknown.
        /// </summary>
        long GetMediaDuration(string path);
    }
}
