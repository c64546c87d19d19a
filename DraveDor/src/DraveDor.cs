/*
 * Carries out one action chosen by the first command-line argument. --k kills processes named in
 * configuration, --r deletes the product's per-user data folder and then its parent if empty, --l
 * opens a survey URL read from the default user's registry hive, and --u opens a fixed user guide
 * page. Results and failures are logged to DraveDor.exe.log through DBG, and any other argument
 * does nothing.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Configuration;
using Microsoft.Win32;
using System.Text;
using DrariFen.Utility;


namespace DraveDor {
    static class Program {

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args) {
            try {
                // Logging is optional, so a failure here doesn't stop the requested action.
                DBG.AddListener("DraveDor.exe.log");
            }
            catch {}

            try {
                // With no arguments, args[0] throws IndexOutOfRangeException, which the outer
                // catch logs.
                if (args[0] == "--k") {
                    // GetProcessesByName matches process names without the ".exe" extension, and
                    // the name comes from the MonitorShellWindow setting.
                    Process[] processList = Process.GetProcessesByName(ConfigurationManager.AppSettings["MonitorShellWindow"]);

                    foreach (Process pro in processList) {
                        // If any Kill throws, the loop stops and the outer catch logs the
                        // exception, so the remaining processes are left running.
                        pro.Kill();
                    }

                    // Kill returns without waiting for the process to exit, so the three-second
                    // pause gives processes time to end before the completion is logged.
                    System.Threading.Thread.Sleep(3000);
                    DBG.INFO("Quit Gartelix Connect processes.");
                }
                else if (args[0] == "--r") {
                    try {
                        string appDataPath = GetAppDataFolder();
                        string gartelixPath = appDataPath + "\\Gartelix";
                        // The product's folder sits under a shared parent folder, which is kept in
                        // gartelixPath for the empty check below.
                        appDataPath = appDataPath + "\\Gartelix\\" + ConfigurationManager.AppSettings["ProductName"];

                        if (Directory.Exists(appDataPath)) {
                            DirectoryInfo dInfo = new System.IO.DirectoryInfo(appDataPath);
                            dInfo.Delete(true);
                        }

                        // If the parent folder doesn't exist, this throws into the inner catch and
                        // the success message is skipped.
                        string[] entries = Directory.GetFileSystemEntries(gartelixPath);
                        if (entries.Length == 0) {
                            System.IO.DirectoryInfo dInfo = new DirectoryInfo(gartelixPath);
                            // Delete without recursion, and only when the folder is empty, so
                            // sibling product folders are left in place.
                            dInfo.Delete();
                        }

                        DBG.INFO("Remove \"" + appDataPath + "\" folder.");
                    }
                    catch (Exception e) {
                        DBG.ERROR(e.ToString());
                    }
                }
                else if (args[0] == "--l") {
                    try {
                        // An empty or null URL makes Process.Start throw, and the exception is
                        // logged by the catch below.
                        string surveyUrl = GetUsersValue("uninstallUrl");
                        Process.Start(surveyUrl);
                        DBG.INFO("Launch survey page.");
                    }
                    catch (Exception e) {
                        DBG.ERROR(e.ToString());
                    }
                }
                else if (args[0] == "--u") {
                    try {
                        string userGuideUrl = "http://www.vendor.example/shareuserguide/userguidep1.html";
                        Process.Start(userGuideUrl);
                        DBG.INFO("Launch user guide page.");
                    }
                    catch(Exception e) {
                        DBG.ERROR(e.ToString());
                    }
                }
            }
            catch(Exception e) {
                DBG.ERROR(e.ToString());
            }
        }

        /// <summary>
        /// Prefers the AppDataLocation value under the current user's registry base key, and falls
        /// back to the roaming ApplicationData folder when that value is missing, empty or
        /// unreadable.
        /// </summary>
        private static string GetAppDataFolder() {
            string appDataLocation = string.Empty;

            try {
                RegistryKey pKey = Registry.CurrentUser.OpenSubKey(ConfigurationManager.AppSettings["Gartelix.RegistryBase"]);
                if (pKey != null) {
                    appDataLocation = (string)pKey.GetValue("AppDataLocation");
                    if (string.IsNullOrEmpty(appDataLocation)) { appDataLocation = string.Empty; }
                    pKey.Close();
                }
            }
            catch (Exception) {
                appDataLocation = string.Empty;
            }

            if (!string.IsNullOrEmpty(appDataLocation)) { return appDataLocation; }

            string appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            return appDataFolder;
        }

        /// <summary>
        /// Reads from HKEY_USERS\.DEFAULT rather than the current user. It returns an empty string
        /// when the key is missing or reading throws, and null when the key exists but the value
        /// doesn't.
        /// </summary>
        private static string GetUsersValue(string name) {
            string value = string.Empty;

            try {
                string regKeyString = @".DEFAULT\" + ConfigurationManager.AppSettings["Gartelix.RegistryBase"];
                using (RegistryKey pKey = Registry.Users.OpenSubKey(regKeyString)) {
                    if (pKey != null) {
                        value = (string)pKey.GetValue(name);
                    }
                }
            }
            catch {
            }

            return value;
        }
    }
}
