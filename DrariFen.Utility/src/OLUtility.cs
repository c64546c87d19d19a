using System;
using System.IO;
using Microsoft.Win32;

namespace DrariFen.Utility
{
    /// <summary>
    /// The Outlook data file: Outlook holds it open while it runs, so the engine backs up a copy
    /// taken while it is free, and records in the registry which copy stands for which file.
    /// </summary>
    public sealed class OLUtility
    {
        private OLUtility()
        {
        }

        /// <summary>
        /// True when another process holds the file so that it cannot be opened exclusively.
        /// </summary>
        public static bool IsFileInUse(string path)
        {
            try
            {
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                }
                return false;
            }
            catch (IOException)
            {
                return true;
            }
        }

        /// <summary>
        /// Copies the file into the user's data folder ("Outlook" under AppDataPath) and returns
        /// the copy's path.
        /// </summary>
        public static string MakeACopy(string path)
        {
            string folder = ConfigManager.Instance.AppDataPath("Outlook");
            Directory.CreateDirectory(folder);
            string copy = Path.Combine(folder, Path.GetFileName(path));
            File.Copy(path, copy, true);
            return copy;
        }

        /// <summary>
        /// Records under HKCU\&lt;registryBase&gt;\Outlook\LocalCopy that the copy stands for the
        /// original file (value name: the original's path; data: the copy's path).
        /// </summary>
        public static void SetLocalCopyMapped(string registryBase, string originalPath, string copyPath)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(registryBase + "\\Outlook\\LocalCopy"))
            {
                key.SetValue(originalPath, copyPath);
            }
        }
    }
}
