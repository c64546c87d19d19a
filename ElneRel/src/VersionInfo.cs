/*
 * Reads the installed product version from the HKLM registry key that the Gartelix.RegistryBase
 * setting names.
 */
using System;
using Microsoft.Win32;
using System.Configuration;

namespace ElneRel
{
    /// <summary>
    /// Retrieves version information for Gartelix Connect from the registry.
    /// </summary>
    public sealed class VersionInfo
    {
        public VersionInfo()
        {
        }

        /// <summary>
        /// Returns the ProductVersion string, or null when the key or value is missing or reading
        /// throws; on an exception the key path is printed to the console first.
        /// </summary>
        public static string GetBuildVersion()
        {
            string version = null;
            try
            {
                using ( RegistryKey keyProduct = Registry.LocalMachine.OpenSubKey( ConfigurationManager.AppSettings[ "Gartelix.RegistryBase" ] ) )
                {
                    if ( keyProduct != null )
                    {
                        version = ( String ) keyProduct.GetValue( "ProductVersion" );
                    }
                }
            }
            catch ( Exception )
            {
                version = "unable to open registry key: \\LocalMachine\\" + ConfigurationManager.AppSettings[ "Gartelix.RegistryBase" ];
                Console.WriteLine( version );
                version = null;
            }
            return version;
        }
    }
}
