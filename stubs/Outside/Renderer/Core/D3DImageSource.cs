// Stand-in for Renderer.Core's D3DImageSource (an open-source Direct3D 9 renderer, not on NuGet,
// Windows only): shows each YUY2 picture's brightness as 8-bit grey in a WriteableBitmap instead
// of drawing it on a Direct3D surface. Until SetupSurface its image is an empty D3DImage (0x0).
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Renderer.Core
{
    public class D3DImageSource : IDisposable
    {
        private WriteableBitmap bitmap;

        public ImageSource ImageSource { get; private set; } = new D3DImage();

        public bool SetupSurface(int width, int height, FrameFormat format)
        {
            if (format != FrameFormat.DXGI_FORMAT_YUY2 || width <= 0 || height <= 0)
            {
                return false;
            }
            bitmap = new WriteableBitmap(width, height, 96, 96, PixelFormats.Gray8, null);
            ImageSource = bitmap;
            return true;
        }

        /// <summary>
        /// Draws one YUY2 picture of the surface's size (Y0 U Y1 V for each two pixels).
        /// </summary>
        public unsafe void Render(IntPtr yuy2)
        {
            if (bitmap == null)
            {
                return;
            }
            bitmap.Lock();
            int width = bitmap.PixelWidth;
            int height = bitmap.PixelHeight;
            int stride = bitmap.BackBufferStride;
            byte* source = (byte*)yuy2;
            byte* target = (byte*)bitmap.BackBuffer;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    target[y * stride + x] = source[(y * width + x) * 2];
                }
            }
            bitmap.AddDirtyRect(new Int32Rect(0, 0, width, height));
            bitmap.Unlock();
        }

        public void Clear()
        {
            if (bitmap != null)
            {
                bitmap.WritePixels(new Int32Rect(0, 0, bitmap.PixelWidth, bitmap.PixelHeight),
                    new byte[bitmap.PixelWidth * bitmap.PixelHeight], bitmap.PixelWidth, 0);
            }
        }

        public void Dispose()
        {
            bitmap = null;
        }
    }
}
