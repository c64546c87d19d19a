/*
 * Classifies the running Windows version from Environment.OSVersion. IsSupportedOS accepts
 * NT-family versions 5.0 through 5.2 and 6.0 or later. GetOSVersion maps the platform together
 * with the major and minor numbers onto the OSType enum, and returns Unknown for any combination
 * it does not list.
 */
using System;

namespace DrariFen.Utility
{
    public class OSVersion
    {
        /// <summary>
        /// Check if the OS is XP/Windows 7 or Vista using .NET 2.0 API 
        /// </summary>
        /// <returns></returns>
        public static bool IsSupportedOS()
        {
            bool retVal = false;
            // Only the NT platform can pass; the Windows 9x platform and any non-Windows platform
            // return false.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                Version curVersion = Environment.OSVersion.Version;

                // Windows 7 (6.1) and any later release such as 10.0 pass this check.
                if (curVersion.Major > 6 || (curVersion.Major == 6 && curVersion.Minor >= 1)) retVal = true;

                // Vista
                if (curVersion.Major == 6 && curVersion.Minor == 0)
                    retVal = true;
                // XP, 2000, or 2003 Server (Win NT 5.0.x or 5.2.x)
                else if (curVersion.Major == 5)
                {
                    // Minor versions 0, 1 and 2 pass; any other 5.x version, and every version
                    // below 5 such as NT 4.0, stays false.
                    if (curVersion.Minor == 0)
                        retVal = true;
                    if (curVersion.Minor == 1)
                        retVal = true;
                    if (curVersion.Minor == 2)
                        retVal = true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// These values name releases and do not match the OS version numbers; for example,
        /// WindowsXP is 5 while XP reports version 5.1.
        /// </summary>
        public enum OSType
        {
            Unknown = 0,
            Windows95 = 1,
            Windows98 = 2,
            WindowsMe = 3,
            Windows2000 = 4,
            WindowsXP = 5,
            WindowsVista = 6,
            Windows7 = 7
        };

        /// <summary>
        /// Returns the operating system version
        /// </summary>
        public static OSType GetOSVersion()
        {
            OSType os = OSType.Unknown;
            /* 
            // Reference: http://www.osdata.com/programming/opsys/osver.htm
            // Windows NT      OSVersionInfo.PlatformID   OSVersionInfo.Major   OSVersionInfo.Minor
            // NT 3.5                    2                       3                      50
            // NT 4.0                    2                       4                      0
            // 2000                      2                       5                      0
            // XP                        2                       5                      1
            // Win2003                   2                       5                      2
            // Vista                     2                       6                      0
            // Windows 98                1                       4                      10
            // Windows Me                1                       4                      90
            */
            Version winver = Environment.OSVersion.Version;
            // Platforms outside the three listed cases, such as Unix, fall through the switch and
            // return Unknown.
            switch (Environment.OSVersion.Platform)
            {
                case PlatformID.Win32S:
                    os = OSType.Unknown;
                    break;
                // On this platform only the minor number decides: 0, 10 and 90 give Windows95,
                // Windows98 and WindowsMe, and any other minor stays Unknown.
                case PlatformID.Win32Windows://Windows 95, Windows 98, Windows Me
                    if (winver.Minor == 0) os = OSType.Windows95;
                    else if (winver.Minor == 10) os = OSType.Windows98;
                    else if (winver.Minor == 90) os = OSType.WindowsMe;
                    break;
                // Any version with major 6 or more and minor 1 or more maps to Windows7, so 6.2
                // and 6.3 do too, while 10.0 has minor 0 and falls through every test to Unknown.
                case PlatformID.Win32NT:
                    // Win 7
                    if (winver.Major >= 6 && winver.Minor >= 1) os = OSType.Windows7;
                    // Vista
                    if (winver.Major == 6 && winver.Minor == 0) os = OSType.WindowsVista;
                    // XP, 2000, or 2003 Server (Win NT 5.0.x or 5.2.x)
                    else if (winver.Major == 5)
                    {
                        if (winver.Minor == 0) os = OSType.Windows2000;
                        // Version 5.2 matches neither test and stays Unknown, as do NT 4.0 and
                        // earlier.
                        if (winver.Minor == 1) os = OSType.WindowsXP;
                    }
                    break;
            }

            return os;
        }

    }
}
