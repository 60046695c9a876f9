/*
 * Detects Windows 95, 98 and ME from Environment.OSVersion and answers whether the running version
 * has administrator accounts. GetVersion maps major version 4 with minor 0, 10 or 90 to those
 * three and everything else to Unknown; WinVersionHasAdministrators returns false for the three
 * and true otherwise.
 */
using System;

namespace Lordevan.Win32
{
    public enum WinVersion
    {
        Win95,
        Win98,
        WinME,
        Unknown
    }

    public static class WinInfo
    {
        public static WinVersion GetVersion
        {
            get 
            {
                int major = Environment.OSVersion.Version.Major;
                switch ( major.ToString() )
                {                    
                        case "4":
                            int minor = Environment.OSVersion.Version.Minor;
                            // Minors are matched as decimal strings, so version 4.10 yields "10"
                            // and selects Win98.
                            switch( minor.ToString() )
                            {
                                case "0":    //4.0
                                    return WinVersion.Win95;
                                case "10":   //4.10
                                    return WinVersion.Win98;
                                case "90":   //4.90
                                    return WinVersion.WinME;                                   
                            }
                            // Major 4 with any other minor falls through to Unknown.
                            break;                        
                }
                return WinVersion.Unknown;
            }
        }

        public static bool WinVersionHasAdministrators()
        {
            switch( GetVersion )
            {
                case WinVersion.Win95:
                    return false;
                case WinVersion.Win98:
                    return false;
                case WinVersion.WinME:
                    return false;
            }
            // Unknown, which covers every other version, counts as having administrators.
            return true;
        }
    }
}
