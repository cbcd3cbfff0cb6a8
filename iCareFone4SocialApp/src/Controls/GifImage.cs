/*
 * An Image that loads a GIF from a path under the program's base folder. When the GIF has more
 * than one frame, a dispatcher timer shows the next frame every 100 ms until a new path is set or
 * the control is unloaded.
 */
using System;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace UltData.Controls
{
    /// <summary>
    /// Shows a GIF file (a path relative to the program folder) and steps through its frames.
    /// </summary>
    public class GifImage : Image
    {
        private readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
        private GifBitmapDecoder _decoder;
        private int _frame;
        private string _filePath;

        public GifImage()
        {
            _timer.Tick += (s, e) =>
            {
                // Wraps to frame 0 after the last one, so 4 frames show as 1, 2, 3, 0, 1 and so
                // on.
                _frame = (_frame + 1) % _decoder.Frames.Count;
                Source = _decoder.Frames[_frame];
            };
            Unloaded += (s, e) => _timer.Stop();
        }

        public string FilePath
        {
            get { return _filePath; }
            set
            {
                _filePath = value;
                _timer.Stop();
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, value);
                // A missing file clears the picture and leaves the timer stopped.
                if (!File.Exists(path))
                {
                    Source = null;
                    return;
                }
                _decoder = new GifBitmapDecoder(new Uri(path), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                _frame = 0;
                Source = _decoder.Frames[0];
                if (_decoder.Frames.Count > 1)
                {
                    _timer.Start();
                }
            }
        }
    }
}
