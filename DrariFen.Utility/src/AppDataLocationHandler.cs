using System;
using System.Configuration;
using Microsoft.Win32;

namespace DrariFen.Utility
{
    /// <summary>
    /// Where the per-user data lives: the Windows default (the roaming ApplicationData folder) or
    /// a folder the user chose, kept as HKCU\&lt;RegistryBase&gt;\AppDataLocation, the value
    /// SpecialPaths.GetAppDataFolder reads.
    /// </summary>
    public sealed class AppDataLocationHandler
    {
        public enum LocationType
        {
            DEFAULT,
            CUSTOM
        }

        private const string VALUE_NAME = "AppDataLocation";

        private AppDataLocationHandler()
        {
        }

        /// <summary>
        /// DEFAULT gives the ApplicationData folder; CUSTOM the chosen folder, or an empty string
        /// when none was chosen.
        /// </summary>
        public static string GetAppDataLocation(LocationType type)
        {
            if (type == LocationType.DEFAULT)
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryBase))
                {
                    if (key != null)
                        return (key.GetValue(VALUE_NAME) as string) ?? string.Empty;
                }
            }
            catch (Exception ex)
            {
                DBG.ERROR("AppDataLocationHandler::GetAppDataLocation - " + ex.Message);
            }
            return string.Empty;
        }

        /// <summary>
        /// Stores the chosen folder (CUSTOM); DEFAULT removes the choice, so the ApplicationData
        /// folder is used again.
        /// </summary>
        public static void SetAppDataLocation(string path, LocationType type)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryBase))
                {
                    if (type == LocationType.CUSTOM)
                        key.SetValue(VALUE_NAME, path);
                    else
                        key.DeleteValue(VALUE_NAME, false);
                }
            }
            catch (Exception ex)
            {
                DBG.ERROR("AppDataLocationHandler::SetAppDataLocation - " + ex.Message);
            }
        }

        private static string RegistryBase
        {
            get { return ConfigurationManager.AppSettings["Gartelix.RegistryBase"]; }
        }
    }
}
