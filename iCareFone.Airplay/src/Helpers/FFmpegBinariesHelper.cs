using System;
using System.IO;
using FFmpeg.AutoGen;

namespace iCareFone.Airplay.Helpers
{
    public static class FFmpegBinariesHelper
    {
        /// <summary>
        /// Points FFmpeg.AutoGen at the first FFmpeg/bin/x64 (x86 in a 32-bit process) folder found
        /// from the program's folder upwards, then binds its functions. Without such a folder the
        /// libraries are looked for where the system finds them.
        /// </summary>
        public static void RegisterFFmpegBinaries()
        {
            string current = AppDomain.CurrentDomain.BaseDirectory;
            string probe = Path.Combine("FFmpeg", "bin", Environment.Is64BitProcess ? "x64" : "x86");
            while (current != null)
            {
                string binaries = Path.Combine(current, probe);
                if (Directory.Exists(binaries))
                {
                    Module.WriteLogger($"FFmpeg binaries found in {binaries}");
                    ffmpeg.RootPath = binaries;
                    break;
                }
                current = Directory.GetParent(current)?.FullName;
            }
            DynamicallyLoadedBindings.Initialize();
        }
    }
}
