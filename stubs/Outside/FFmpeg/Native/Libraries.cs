// Stand-in for the native FFmpeg libraries (avcodec, swscale; not on this machine, GPL builds not
// on NuGet) behind FFmpeg.AutoGen: it installs itself as FFmpeg.AutoGen's function resolver when
// this assembly loads, and answers the functions H264Decoder calls.
// Here an H.264 "decoder" cannot read the stream's pictures: it gives one YUV 4:2:0 picture of the
// size set on the codec context for each packet, its brightness taken from the packet's bytes, and
// swscale converts that picture to YUYV 4:2:2.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using FFmpeg.AutoGen;

namespace FFmpeg.Native
{
    public unsafe class Libraries : IFunctionResolver
    {
        private static readonly AVCodec* h264 = NewZeroed<AVCodec>();

        [ModuleInitializer]
        internal static void Install()
        {
            h264->id = AVCodecID.AV_CODEC_ID_H264;
            DynamicallyLoadedBindings.FunctionResolver = new Libraries();
        }

        public T GetFunctionDelegate<T>(string libraryName, string functionName, bool throwOnError = true)
        {
            // Functions not named here resolve to null even when throwOnError is true, where
            // FFmpeg.AutoGen's own resolvers throw. avcodec_open2 also differs: FFmpeg's H.264
            // decoder opens with no size set and reads it from the stream, while this one answers
            // EINVAL unless width and height are above zero.
            Delegate standIn = functionName switch
            {
                "avcodec_find_decoder" => new vectors.avcodec_find_decoder_delegate(id => id == AVCodecID.AV_CODEC_ID_H264 ? h264 : null),
                "avcodec_alloc_context3" => new vectors.avcodec_alloc_context3_delegate(AllocContext),
                "avcodec_open2" => new vectors.avcodec_open2_delegate((context, codec, options) => context->width > 0 && context->height > 0 ? 0 : ffmpeg.AVERROR(ffmpeg.EINVAL)),
                "av_packet_alloc" => new vectors.av_packet_alloc_delegate(NewZeroed<AVPacket>),
                "av_frame_alloc" => new vectors.av_frame_alloc_delegate(NewZeroed<AVFrame>),
                "avcodec_send_packet" => new vectors.avcodec_send_packet_delegate(SendPacket),
                "avcodec_receive_frame" => new vectors.avcodec_receive_frame_delegate(ReceiveFrame),
                "sws_getCachedContext" => new vectors.sws_getCachedContext_delegate(GetCachedContext),
                "sws_scale" => new vectors.sws_scale_delegate(Scale),
                _ => null
            };
            return (T)(object)standIn;
        }

        private static T* NewZeroed<T>() where T : unmanaged
        {
            return (T*)NativeMemory.AllocZeroed((nuint)sizeof(T));
        }

        private static AVCodecContext* AllocContext(AVCodec* codec)
        {
            AVCodecContext* context = NewZeroed<AVCodecContext>();
            context->codec_id = codec == null ? AVCodecID.AV_CODEC_ID_NONE : codec->id;
            // FFmpeg leaves pix_fmt at AV_PIX_FMT_NONE until a frame is decoded, but this stub
            // sets YUV 4:2:0 at once.
            context->pix_fmt = AVPixelFormat.AV_PIX_FMT_YUV420P;
            return context;
        }

        /// <summary>
        /// Takes one packet at a time (its bytes kept through priv_data) until a picture is taken.
        /// </summary>
        private static int SendPacket(AVCodecContext* context, AVPacket* packet)
        {
            if (context->priv_data != null)
            {
                return ffmpeg.AVERROR(ffmpeg.EAGAIN);
            }
            // In FFmpeg a null or empty packet starts draining, and receive then ends with
            // AVERROR_EOF. Here the packet is taken and ignored, so receive keeps answering
            // EAGAIN.
            if (packet == null || packet->size <= 0)
            {
                return 0;
            }
            byte[] bytes = new ReadOnlySpan<byte>(packet->data, packet->size).ToArray();
            context->priv_data = (void*)GCHandle.ToIntPtr(GCHandle.Alloc(bytes));
            return 0;
        }

        private static int ReceiveFrame(AVCodecContext* context, AVFrame* frame)
        {
            if (context->priv_data == null)
            {
                return ffmpeg.AVERROR(ffmpeg.EAGAIN);
            }
            GCHandle handle = GCHandle.FromIntPtr((IntPtr)context->priv_data);
            byte[] bytes = (byte[])handle.Target;
            handle.Free();
            context->priv_data = null;

            int width = context->width;
            int height = context->height;
            for (uint plane = 0; plane < 3; plane++)
            {
                NativeMemory.Free(frame->data[plane]);
                int planeWidth = plane == 0 ? width : width / 2;
                int planeSize = planeWidth * (plane == 0 ? height : height / 2);
                byte* data = (byte*)NativeMemory.Alloc((nuint)planeSize);
                for (int i = 0; i < planeSize; i++)
                {
                    data[i] = plane == 0 ? bytes[i % bytes.Length] : (byte)128;
                }
                frame->data[plane] = data;
                frame->linesize[plane] = planeWidth;
            }
            frame->width = width;
            frame->height = height;
            frame->format = (int)AVPixelFormat.AV_PIX_FMT_YUV420P;
            return 0;
        }

        /// <summary>
        /// Only YUV 4:2:0 to YUYV 4:2:2 at one size; the context keeps the width and height.
        /// </summary>
        private static SwsContext* GetCachedContext(SwsContext* context, int srcW, int srcH, AVPixelFormat srcFormat,
            int dstW, int dstH, AVPixelFormat dstFormat, int flags, SwsFilter* srcFilter, SwsFilter* dstFilter, double* param)
        {
            NativeMemory.Free(context);
            if (srcFormat != AVPixelFormat.AV_PIX_FMT_YUV420P || dstFormat != AVPixelFormat.AV_PIX_FMT_YUYV422 || srcW != dstW || srcH != dstH)
            {
                return null;
            }
            int* size = (int*)NativeMemory.Alloc(2 * sizeof(int));
            size[0] = srcW;
            size[1] = srcH;
            return (SwsContext*)size;
        }

        private static int Scale(SwsContext* context, byte*[] src, int[] srcStride, int srcSliceY, int srcSliceH, byte*[] dst, int[] dstStride)
        {
            int width = ((int*)context)[0];
            for (int y = srcSliceY; y < srcSliceY + srcSliceH; y++)
            {
                byte* row = dst[0] + y * dstStride[0];
                for (int x = 0; x < width; x += 2)
                {
                    row[x * 2] = src[0][y * srcStride[0] + x];
                    row[x * 2 + 1] = src[1][y / 2 * srcStride[1] + x / 2];
                    row[x * 2 + 2] = src[0][y * srcStride[0] + x + 1];
                    row[x * 2 + 3] = src[2][y / 2 * srcStride[2] + x / 2];
                }
            }
            return srcSliceH;
        }
    }
}
