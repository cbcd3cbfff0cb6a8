// Stand-in for the PCM player beside Renderer.Core's renderer (Windows audio output, not on
// NuGet): plays nothing, and counts the bytes it is given while playing, as a sound device's
// queue would take them.
namespace Renderer.Core
{
    public class PcmPlayer
    {
        private bool playing;
        private long playedBytes;

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        public void PushData(byte[] data)
        {
            if (playing)
            {
                playedBytes += data.Length;
            }
        }
    }
}
