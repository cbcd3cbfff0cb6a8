/*
 * Turns the major and minor numbers from Environment.OSVersion into a Windows release name. The
 * mapping uses only the numbers, so a server edition that shares a client's version number gets
 * the client's name. GetOsVersionInfo adds the operating system's bitness and uses a Chinese
 * fallback string. GetOsVersion returns the name alone with an English fallback.
 */
using System;
using System.Windows;

namespace iCareFone4SocialApp.Helpers
{
    public class SysOsHelper
    {
        public static string GetOsVersionInfo()
        {
            var osVersion = System.Environment.OSVersion.Version;
            string osName;
            if (osVersion.Major == 5 && osVersion.Minor == 0)
            {
                osName = @"Windows 2000";
            }
            else if (osVersion.Major == 5 && osVersion.Minor == 1)
            {
                osName = @"Windows XP";
            }
            else if (osVersion.Major == 5 && osVersion.Minor == 2)
            {
                osName = @"Windows Server 2003";
            }
            else if (osVersion.Major == 6 && osVersion.Minor == 0)
            {
                osName = @"Windows Vista";
            }
            else if (osVersion.Major == 6 && osVersion.Minor == 1)
            {
                osName = @"Windows 7";
            }
            else if (osVersion.Major == 6 && osVersion.Minor == 2)
            {
                osName = @"Windows 8";
            }
            else if (osVersion.Major == 6 && osVersion.Minor == 3)
            {
                osName = @"Windows 8.1";
            }

            else if (osVersion.Major == 10 && osVersion.Minor == 0)
            {
                // Windows 11 still reports version 10.0, so build 22000 splits the two. For
                // example, 10.0.19045 gives Windows 10 and 10.0.22631 gives Windows 11.
                osName = osVersion.Build >= 22000 ? @"Windows 11" : @"Windows 10";
            }
            else
            {
                // Any major/minor pair not listed above ends here, including versions newer than
                // 10.0.
                osName = @"未知";
            }
            // Bitness comes from the operating system, not the process, so a 32-bit process on
            // 64-bit Windows still gets " x64". The leading space gives results such as "Windows
            // 10 x64".
            string osBit = System.Environment.Is64BitOperatingSystem ? " x64" : " x86";

            return osName + osBit;
        }
        /// <summary>
        /// Uses the same version mapping as GetOsVersionInfo but adds no bitness suffix.
        /// </summary>
        public static string GetOsVersion()
        {
            var osVersion = System.Environment.OSVersion.Version;

            string osName;
            if (osVersion.Major == 5 && osVersion.Minor == 0)
            {
                osName = @"Windows 2000";
            }
            else if (osVersion.Major == 5 && osVersion.Minor == 1)
            {
                osName = @"Windows XP";
            }
            else if (osVersion.Major == 5 && osVersion.Minor == 2)
            {
                osName = @"Windows Server 2003";
            }
            else if (osVersion.Major == 6 && osVersion.Minor == 0)
            {
                osName = @"Windows Vista";
            }
            else if (osVersion.Major == 6 && osVersion.Minor == 1)
            {
                osName = @"Windows 7";
            }
            else if (osVersion.Major == 6 && osVersion.Minor == 2)
            {
                osName = @"Windows 8";
            }
            else if (osVersion.Major == 6 && osVersion.Minor == 3)
            {
                osName = @"Windows 8.1";
            }
            else if (osVersion.Major == 10 && osVersion.Minor == 0)
            {
                osName = osVersion.Build >= 22000 ? @"Windows 11" : @"Windows 10";
            }
            else
            {
                osName = @"Unknown";
            }
            return osName;
        }
    }
}
