/*
 * Builds QR code images for WPF. Each CreateQR overload encodes the text through CreateMatrix, has
 * QRCoder draw it as a GDI+ Bitmap with the given colors, margin, module size and optional
 * centered logo, then passes it to ChangeBitmapToImageSource to get a WPF ImageSource.
 */
using QRCoder;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace iCareFone4SocialApp.Helpers
{
    public class QRCodeGenerationHelper
    {
        [DllImport("gdi32.dll", SetLastError = true)]
        private static extern bool DeleteObject(IntPtr hObject);
        public static System.Windows.Media.ImageSource ChangeBitmapToImageSource(Bitmap bitmap)
        {
            // GetHbitmap creates a new GDI bitmap handle owned by the caller; WPF builds its own
            // bitmap from the handle, so the handle can be deleted straight after.
            IntPtr intPtr = bitmap.GetHbitmap();

            var img = Imaging.CreateBitmapSourceFromHBitmap(intPtr,
               IntPtr.Zero, Int32Rect.Empty,
               System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());

            // Win32Exception without arguments picks up the last Win32 error, which is recorded
            // because the import sets SetLastError.
            if (!DeleteObject(intPtr))//This function call is required to prevent memory leaks
            {
                throw new Win32Exception();
            }
            return img;
        }
        public static QRCode CreateMatrix(string info)
        {
            // Null or empty text becomes a single space, so the generator always gets a payload.
            if (string.IsNullOrEmpty(info))
            {
                info = " ";
            }
            QRCodeGenerator qrGenerator = new QRCodeGenerator();
            // ECC level Q can recover about a quarter of the codewords, which leaves room for the
            // logo drawn over the center.
            QRCodeData qrCodeData = qrGenerator.CreateQrCode(info, QRCodeGenerator.ECCLevel.Q);
            return new QRCode(qrCodeData);
        }
        public static System.Windows.Media.ImageSource CreateQR(string info,bool isQRMargin=true, int pixelsPerModule = 100)
        {

            QRCode qrCode = CreateMatrix(info);

            // pixelsPerModule sets the size of each module; for example, a 21-module code without
            // margin at the default of 100 becomes 2100×2100 pixels.
            Bitmap qrCodeImage = qrCode?.GetGraphic(pixelsPerModule, Color.Black, Color.Transparent, isQRMargin);

           return  ChangeBitmapToImageSource (qrCodeImage);

        }

        public static System.Windows.Media.ImageSource CreateQR(string info, Color qrColor, Color qrBackgroundColor,bool isQRMargin=true, int pixelsPerModule = 100)
        {

            QRCode qrCode = CreateMatrix(info);

            Bitmap qrCodeImage = qrCode?.GetGraphic(pixelsPerModule, qrColor, qrBackgroundColor, isQRMargin);

            return  ChangeBitmapToImageSource(qrCodeImage);

        }

        /// <summary>
        /// iconSizePercent and iconBorderWidth are passed straight to QRCoder to size and pad the
        /// logo.
        /// </summary>
        public static System.Windows.Media.ImageSource CreateQR(string info, Color qrColor, Color qrBackgroundColor, Bitmap logo,bool isQRMargin=true,int pixelsPerModule = 100, int iconSizePercent = 15, int iconBorderWidth = 6)
        {

            QRCode qrCode = CreateMatrix(info);

            Bitmap qrCodeImage = qrCode?.GetGraphic(pixelsPerModule, qrColor,qrBackgroundColor,logo, iconSizePercent, iconBorderWidth,isQRMargin);

            return ChangeBitmapToImageSource(qrCodeImage);

        }

        public static Color qrcolor = Color.Black;
        public static Color qrbackgroundcolor = Color.Transparent;
    }
}
