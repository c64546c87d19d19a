/*
 * Returns the "ProductVersion" string from a registry key under HKEY_LOCAL_MACHINE, using a path
 * from the registry base app setting, or null if the key is absent. If opening or reading throws,
 * it writes the key path to the console and still returns null.
 */
using System;
using System.Configuration;
using Microsoft.Win32;

namespace DrariFen.Utility {
    public sealed class VersionInfo {

        public VersionInfo() {
        }

        public static string GetBuildVersion() {
            string version = null;
           
            try {
                // When the key doesn't exist, OpenSubKey returns null and version stays null.
                using (RegistryKey pKey = Registry.LocalMachine.OpenSubKey(ConfigurationManager.AppSettings["Gartelix.RegistryBase"])) {
                    if (pKey != null) {
                        // A non-string value makes this cast throw, which leads into the catch.
                        version = (string)pKey.GetValue("ProductVersion");
                    }
                }
            }
            catch (Exception) {
                version = "unable to open registry key: \\LocalMachine\\" + ConfigurationManager.AppSettings["Gartelix.RegistryBase"];
                Console.WriteLine(version);
                // The message goes only to the console, and the caller still gets null, so the DBG
                // banner prints an empty build version.
                version = null;
            }

            return version;
        }    
    }
}
