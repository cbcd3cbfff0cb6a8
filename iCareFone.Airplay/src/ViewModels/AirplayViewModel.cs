/*
 * Shows the mirrored screen and plays its audio. Service events push PCM bytes into PcmPlayer and
 * YUV frames into a concurrent queue. LoadedCommand starts a background loop that takes frames off
 * the queue and renders each one on the UI thread into a D3DImageSource, whose ImageSource is
 * exposed through Source. _canShowVideo is the flag shared by the loop, the error path and
 * StoppingEvent, and clearing it ends the loop. VideoFrameWidth and VideoFrameHeight first take
 * the decoded frame size and are then rescaled to the view by CalcImageSize.
 */
using iCareFone.Airplay.Services;
using Renderer.Core;
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using iCareFone.Airplay.Modes;
using TS.MvvmLight;
using TS.MvvmLight.Command;
using TS.MvvmLight.Ioc;
using TS.MvvmLight.Threading;

namespace iCareFone.Airplay.ViewModels
{
    public class AirplayViewModel : ViewModelBase
    {
        private readonly AirplayDeviceConnectService _airplayDeviceConnectService;
        private D3DImageSource _d3DImageSource;
        /// <summary>
        /// Each queued frame holds an unmanaged buffer; whoever dequeues a frame must free it.
        /// </summary>
        private ConcurrentQueue<YUVVideoData> _videoDataQueue;
        private PcmPlayer _pcmPlayer;

        private int _videoFrameHeight;
        private int _videoFrameWidth;
        private Size _viewSize;
        /// <summary>
        /// Set by LoadedCommand and cleared on stop or a render error; the background loop exits
        /// once it reads false.
        /// </summary>
        private bool _canShowVideo;

        public int VideoFrameHeight
        {
            get
            {
                return _videoFrameHeight;
            }
            set
            {
                _videoFrameHeight = value;
                RaisePropertyChanged("VideoFrameHeight");
            }
        }
        public int VideoFrameWidth
        {
            get
            {
                return _videoFrameWidth;
            }
            set
            {
                _videoFrameWidth = value;
                RaisePropertyChanged("VideoFrameWidth");
            }
        }

        private ImageSource _source;
        public ImageSource Source
        {
            get
            {
                return _source;
            }
            set
            {
                _source = value;

                RaisePropertyChanged("Source");

            }
        }

        public AirplayViewModel()
        {
            try
            {
                _airplayDeviceConnectService = SimpleIoc.Default.GetInstance<AirplayDeviceConnectService>();
                _airplayDeviceConnectService.PcmDataChangedEvent += AirplayDeviceConnectService_PcmDataChangedEvent;
                _airplayDeviceConnectService.VideoDataChangedEvent += AirplayDeviceConnectService_VideoDataChangedEvent;
                _airplayDeviceConnectService.StoppingEvent += AirplayDeviceConnectService_StoppingEvent;
                _videoDataQueue = new ConcurrentQueue<YUVVideoData>();

            }
            catch (Exception)
            {
                Console.WriteLine("12");
            }
        }

        /// <summary>
        /// Each read creates a new command; the view is expected to run it once when it loads.
        /// </summary>
        public RelayCommand<FrameworkElement> LoadedCommand
        {
            get
            {
                return new RelayCommand<FrameworkElement>((control) =>
                {
                    _canShowVideo = true;
                    // A new player is created on every load. PCM that arrives before this is
                    // dropped, because the PCM handler uses ?. on a null player.
                    _pcmPlayer = new PcmPlayer();
                    _pcmPlayer.Play();
                    this._viewSize = control.RenderSize;
                    CalcImageSize();
                    // Removing the handler before adding it prevents duplicate handlers when the
                    // view loads again.
                    control.SizeChanged -= Control_SizeChanged;
                    control.SizeChanged += Control_SizeChanged;

                    Task.Run(() =>
                    {
                        // Frames queued before this load are discarded and their buffers freed.
                        ClearQueue();
                        while (_canShowVideo)
                        {
                            if (_videoDataQueue.Count == 0)
                            {
                                // While the queue is empty, the loop polls every 40 ms, about 25
                                // times a second.
                                Thread.Sleep(40);
                                continue;
                            }

                            if (!_videoDataQueue.TryDequeue(out YUVVideoData videoData)) continue;
                            if (videoData.Length == 0) continue;
                            // Waiting for the UI-thread work keeps rendering one frame at a time
                            // and in order, so the loop never gets ahead of the surface.
                            DispatcherHelper.AsyncRunOnUI(() =>
                            {
                                try
                                {
                                    // The surface is created lazily on the first frame, including
                                    // after a stop has disposed it.
                                    if (_d3DImageSource == null)
                                    {
                                        _d3DImageSource = new D3DImageSource();
                                        Module.WriteLogger("Receive video data and create Image");
                                    }

                                    // The surface is rebuilt only when the frame size changes. For
                                    // example, rotating the device from 1280x720 to 720x1280
                                    // reallocates the surface and binds Source again.
                                    if (videoData.Height != _d3DImageSource.ImageSource.Height || videoData.Width != _d3DImageSource.ImageSource.Width)
                                    {
                                        Module.WriteLogger($"Change Size to {videoData.Width}x{videoData.Height}");
                                        VideoFrameHeight = videoData.Height;
                                        VideoFrameWidth = videoData.Width;
                                        if (_d3DImageSource.SetupSurface(videoData.Width, videoData.Height, FrameFormat.DXGI_FORMAT_YUY2))
                                        {
                                            Source = _d3DImageSource?.ImageSource;
                                        }
                                        // This replaces the frame-sized values just set with
                                        // values fitted to the view.
                                        CalcImageSize();
                                    }
                                    
                                    _d3DImageSource?.Render(videoData.Data);
                                }
                                catch (Exception ex)
                                {
                                    // Any render failure discards the surface, ends the loop and
                                    // asks the service to stop the device.
                                    _d3DImageSource?.Dispose();
                                    _d3DImageSource = null;
                                    Module.WriteLogger(ex.Message, ex);
                                    _canShowVideo = false;
                                    _airplayDeviceConnectService.StopDevice();
                                }
                                finally
                                {
                                    // The buffer is freed whether rendering succeeded or failed.
                                    Marshal.FreeHGlobal(videoData.Data);
                                }
                            }).Wait();
                        }
                    });
                });
            }
        }

        private void Control_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this._viewSize = e.NewSize;
            CalcImageSize();
        }

        /// <summary>
        /// The orientation is read from the current VideoFrame values, then both values are scaled
        /// from the view's own ratio. Example: values 1280x720 and a view of 800x600 give width 800
        /// and height 800*600/800 = 600. When the matching view dimension is 0, the values are left
        /// as they are.
        /// </summary>
        private void CalcImageSize()
        {
            DispatcherHelper.AsyncRunOnUI(() =>
            {
                if (VideoFrameWidth > VideoFrameHeight)
                {
                    if (_viewSize.Width > 0)
                    {
                        this.VideoFrameWidth = Convert.ToInt32(_viewSize.Width);
                        this.VideoFrameHeight = Convert.ToInt32(this.VideoFrameWidth * _viewSize.Height / _viewSize.Width);
                    }

                }
                else if (_viewSize.Height > 0)
                {
                    this.VideoFrameHeight = Convert.ToInt32(_viewSize.Height);
                    this.VideoFrameWidth = Convert.ToInt32(this.VideoFrameHeight * _viewSize.Width / _viewSize.Height);
                }
            });
        }


        /// <summary>
        /// The service may raise this from a timer or native thread, so surface teardown is sent to
        /// the UI thread. Clearing the flag also ends the render loop.
        /// </summary>
        private void AirplayDeviceConnectService_StoppingEvent(object sender, EventArgs e)
        {
            _canShowVideo = false;
            _pcmPlayer?.Stop();
            _pcmPlayer = null;
            DispatcherHelper.AsyncRunOnUI(() =>
            {
                _d3DImageSource?.Clear();
                _d3DImageSource?.Dispose();
                _d3DImageSource = null;
                Source = null;
            });
        }

        private void AirplayDeviceConnectService_VideoDataChangedEvent(object sender, YUVVideoData e)
        {
            _videoDataQueue.Enqueue(e);
        }

        private void AirplayDeviceConnectService_PcmDataChangedEvent(object sender, byte[] data)
        {
            _pcmPlayer?.PushData(data);
        }


        /// <summary>
        /// Every dequeued frame's unmanaged buffer is freed before it is dropped.
        /// </summary>
        private void ClearQueue()
        {
            while (_videoDataQueue.Count > 0)
            {
                if (_videoDataQueue.TryDequeue(out YUVVideoData videoData))
                {
                    Marshal.FreeHGlobal(videoData.Data);
                }
            }
        }
    }
}
