/*
 * Turns H.264 access units into YUY2 pictures with FFmpeg. The first call opens an H.264 decoder
 * sized from that frame and allocates a packet and a frame that later calls reuse. Each call then
 * sends one unit, takes a ready picture and converts it with a cached scaler into a new unmanaged
 * buffer.
 */
using System;
using System.Runtime.InteropServices;
using AirplayLibWrapper;
using FFmpeg.AutoGen;
using iCareFone.Airplay.Modes;

namespace iCareFone.Airplay.Helpers
{
    /// <summary>
    /// Decodes the device's H.264 access units with FFmpeg and converts each picture to YUY2 in
    /// unmanaged memory. The decoder opens on the first frame, after FFmpegBinariesHelper has bound
    /// FFmpeg.
    /// </summary>
    public unsafe class H264Decoder
    {
        private AVCodecContext* codecContext;
        private AVPacket* packet;
        private AVFrame* frame;
        private SwsContext* swsContext;

        /// <summary>
        /// False when FFmpeg refuses the data or has no picture for it yet.
        /// </summary>
        public bool Decoder(AirplayVideoFrameData h264Data, out YUVVideoData yuvData)
        {
            yuvData = null;
            // Null means no decoder is open; a failed open resets it to null, so the next frame
            // tries to open again.
            if (codecContext == null)
            {
                AVCodec* codec = ffmpeg.avcodec_find_decoder(AVCodecID.AV_CODEC_ID_H264);
                codecContext = ffmpeg.avcodec_alloc_context3(codec);
                codecContext->width = h264Data.Width;
                codecContext->height = h264Data.Height;
                if (ffmpeg.avcodec_open2(codecContext, codec, null) < 0)
                {
                    codecContext = null;
                    return false;
                }
                packet = ffmpeg.av_packet_alloc();
                frame = ffmpeg.av_frame_alloc();
            }

            // The managed byte array stays pinned only around the send call.
            fixed (byte* data = h264Data.Data)
            {
                packet->data = data;
                packet->size = h264Data.Data.Length;
                if (ffmpeg.avcodec_send_packet(codecContext, packet) < 0)
                {
                    return false;
                }
            }
            // A negative result, for example while the decoder still buffers input, yields no
            // picture and false.
            if (ffmpeg.avcodec_receive_frame(codecContext, frame) < 0)
            {
                return false;
            }

            int width = frame->width;
            int height = frame->height;
            // The scaler is rebuilt only when the size or source format changes; the output keeps
            // the input size.
            swsContext = ffmpeg.sws_getCachedContext(swsContext, width, height, (AVPixelFormat)frame->format,
                width, height, AVPixelFormat.AV_PIX_FMT_YUYV422, ffmpeg.SWS_BILINEAR, null, null, null);
            // YUY2 uses two bytes a pixel in one plane, so 1280 x 720 gives 1,843,200 bytes with a
            // stride of 2560.
            int length = width * height * 2;
            IntPtr picture = Marshal.AllocHGlobal(length);
            ffmpeg.sws_scale(swsContext, frame->data.ToArray(), frame->linesize.ToArray(), 0, height,
                new byte*[] { (byte*)picture, null, null, null }, new[] { width * 2, 0, 0, 0 });
            yuvData = new YUVVideoData { Data = picture, Length = length, Width = width, Height = height };
            return true;
        }
    }
}
