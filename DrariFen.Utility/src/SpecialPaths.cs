using System;
using System.Configuration;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace DrariFen.Utility
{
    /// <summary>
    /// Resolves the [Token] names that stand for the product's folders. The per-user tokens give
    /// format strings: {0} is the user's e-mail and, for the per-document ones, {1} the document id.
    /// All user data lives under [DrariFen] (the AppData folder plus ConfigManager's "App Data"
    /// sub-folder), one folder per e-mail:
    ///   [DrariFen]\{0}\Files, \Trash, \Revisions   the synced documents and their trash and revisions
    ///   [DrariFen]\{0}\Data\...                     the bookkeeping folders (Files, Folders, Uploads, ...)
    /// </summary>
    public sealed class SpecialPaths
    {
        private SpecialPaths()
        {
        }

        /// <summary>
        /// HKCU\&lt;RegistryBase&gt;\AppDataLocation when set (the user's chosen data location),
        /// else the roaming ApplicationData folder.
        /// </summary>
        public static string GetAppDataFolder()
        {
            string appDataLocation = string.Empty;
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ConfigurationManager.AppSettings["Gartelix.RegistryBase"]))
                {
                    if (key != null)
                        appDataLocation = key.GetValue("AppDataLocation") as string;
                }
            }
            catch (Exception)
            {
            }

            if (!string.IsNullOrEmpty(appDataLocation))
                return appDataLocation;
            return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        }

        /// <summary>
        /// Replaces every [Token] in the path; a path without tokens comes back unchanged. Besides
        /// the product's tokens, the names of Environment.SpecialFolder (e.g. [MyDocuments]) are
        /// understood. An unknown token, or one that cannot be resolved here, throws
        /// ArgumentException.
        /// </summary>
        public static string GetSpecialPath(string path)
        {
            return Regex.Replace(path, @"\[([^\]]+)\]", delegate(Match m) { return Resolve(m.Groups[1].Value); });
        }

        private static string Resolve(string token)
        {
            string userData = @"[DrariFen]\{0}\Data";
            string value = null;
            switch (token)
            {
                case "DrariFen":
                    value = Path.Combine(GetAppDataFolder(), ConfigManager.Instance.GetAppDataSubDir());
                    break;
                case "DrariFen_Files": value = @"[DrariFen]\{0}\Files"; break;
                case "DrariFen_Trash": value = @"[DrariFen]\{0}\Trash"; break;
                case "DrariFen_Revisions": value = @"[DrariFen]\{0}\Revisions"; break;
                case "DrariFen_Icons": value = @"[DrariFen]\Icons"; break;
                case "DrariFen_Data": value = userData; break;
                case "DrariFen_DataFiles": value = userData + @"\Files"; break;
                case "DrariFen_DataFiles_Closet": value = userData + @"\Files\{1}"; break;
                case "DrariFen_DataFiles_Acl": value = userData + @"\Files\{1}\Acl"; break;
                case "DrariFen_DataFiles_Revision": value = userData + @"\Files\{1}\revision"; break;
                case "DrariFen_DataFolders": value = userData + @"\Folders"; break;
                case "DrariFen_DataFolders_Acl": value = userData + @"\Folders\{1}\Acl"; break;
                case "DrariFen_DataTrash": value = userData + @"\Trash"; break;
                case "DrariFen_DataUploads": value = userData + @"\uploads"; break;
                case "DrariFen_DataExtUploads": value = userData + @"\ExtUploads"; break;
                case "DrariFen_DataRules": value = userData + @"\Rules"; break;
                case "DrariFen_DataGDrive": value = userData + @"\GDrive"; break;
                case "GartelixProgramFiles": value = ConfigManager.Instance.InstallDir; break;
                case "SystemDrive": value = Environment.GetEnvironmentVariable("SystemDrive"); break;
                default:
                    Environment.SpecialFolder folder;
                    if (Enum.TryParse(token, true, out folder))
                        value = Environment.GetFolderPath(folder);
                    break;
            }
            if (string.IsNullOrEmpty(value))
                throw new ArgumentException("Unknown or unavailable special path: [" + token + "]");
            return GetSpecialPath(value);
        }

        /// <summary>
        /// A short description of a folder for rule names, e.g. "in Documents".
        /// </summary>
        public static string GetFriendlyName(string path)
        {
            return "in " + Path.GetFileName(GetSpecialPath(path).TrimEnd('\\', '/'));
        }
    }
}
