using System;

namespace iCareFone.Airplay.Modes
{
    /// <summary>
    /// One decoded picture in YUY2 (YUYV 4:2:2, 2 bytes a pixel) in unmanaged memory; whoever
    /// takes it frees Data with Marshal.FreeHGlobal.
    /// </summary>
    public class YUVVideoData
    {
        public IntPtr Data { get; set; }
        public int Length { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
