using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Configuration;
using Microsoft.Win32;
using System.Text;


namespace DraveDor {
    static class Program {

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args) {
            // Logging setup failures are swallowed so that the requested switch still runs without
            // a log.
            try {
                DBG.AddListener("DraveDor.exe.log");
            }
            catch {}

            try {
                // Only the first argument is read. With no arguments, args[0] throws, the outer
                // catch logs the error, and the program does nothing else.
                if (args[0] == "--k") {
                    Process[] processList = Process.GetProcessesByName(ConfigurationManager.AppSettings["MonitorShellWindow"]);

                    foreach (Process pro in processList) {
                        // Kill ends the process at once and does not wait for it to exit.
                        pro.Kill();
                    }

                    // The pause gives the killed processes time to exit before the installer
                    // continues.
                    System.Threading.Thread.Sleep(3000);
                    DBG.INFO("Quit Gartelix Connect processes.");
                }
                else if (args[0] == "--r") {
                    try {
                        string appDataPath = GetAppDataFolder();
                        // This is the parent vendor folder. It is removed only when no other
                        // product data is left in it.
                        string gartelixPath = appDataPath + "\\Gartelix";
                        appDataPath = appDataPath + "\\Gartelix\\" + ConfigurationManager.AppSettings["ProductName"];

                        // Delete(true) removes the product folder and all of its contents
                        // recursively.
                        if (Directory.Exists(appDataPath)) {
                            DirectoryInfo dInfo = new System.IO.DirectoryInfo(appDataPath);
                            dInfo.Delete(true);
                        }

                        // This throws if the vendor folder does not exist. The catch logs it, so
                        // the success message is skipped.
                        string[] entries = Directory.GetFileSystemEntries(gartelixPath);
                        if (entries.Length == 0) {
                            System.IO.DirectoryInfo dInfo = new DirectoryInfo(gartelixPath);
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
                        // The value is read from the .DEFAULT user hive, which is used when the
                        // running user's own hive may not hold it. A missing value gives an empty
                        // string, and Process.Start then throws into the catch.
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
        /// Prefers the AppDataLocation stored under the current user's key. If it is absent,
        /// unreadable or empty, this falls back to the roaming ApplicationData folder.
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
        /// Returns an empty string when the key or value is missing or the read fails.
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


    #region RollingTextWriterTraceListener Clas

    /// <summary>
    /// Writes to one file per day, named from the base path plus the date, and deletes .log files
    /// older than two weeks whenever it rotates.
    /// </summary>
    public class RollingTextWriterTraceListener : TextWriterTraceListener {
        private string mBaseName;
        private DateTime mCurrentDate;
        private string mCurrentName;

        public RollingTextWriterTraceListener(string filename)
            : base(filename) {
            mBaseName = filename;
            // Closing and reopening replaces the undated writer that the base constructor opened
            // with the dated file.
            RotateLog();            
        }

        private void RotateLog() {
            CleanLogs();

            this.Close();
            mCurrentDate = DateTime.Today;
            mCurrentName = CurrentLogFileName(mBaseName, mCurrentDate);
            try {
                // The file is opened in append mode, so runs on the same day share one file. If
                // opening fails, the writer stays closed.
                this.Writer = new StreamWriter(mCurrentName, true);
                FileInfo fInfo = new FileInfo(mCurrentName);
                fInfo.Attributes |= FileAttributes.System;
            }
            catch (Exception) {
            }
        }

        private void CleanLogs() {
            string[] list = Directory.GetFiles(Path.GetDirectoryName(mBaseName), "*.log");
            foreach (string file in list) {
                DateTime lastTime = File.GetLastWriteTime(file);
                // A file expires 14 days after its last write. A file written on the 1st at 10:00
                // is deleted on any rotation from the 15th at 10:00 onward.
                DateTime expireTime = lastTime.Add(TimeSpan.FromDays(14));
                // CompareTo returns a value below 1 when expireTime is at or before now.
                if (expireTime.CompareTo(DateTime.Now) < 1) {
                    try {
                        File.Delete(file);
                        // This runs before the new writer is opened, so this message is not
                        // recorded in the new log file.
                        this.WriteLine(DateTime.Now.ToString() + " - Log file deleted: " + file);
                    }
                    catch { }
                }
            }
        }

        public static string CurrentLogFileName(string baseName, DateTime date) {
            StringBuilder builder = new StringBuilder();
            // The month and day are not zero-padded. For example, the base name plus 2024-3-5
            // gives "...log-2024-3-5.log".
            builder.AppendFormat("{0}-{1}-{2}-{3}.log", baseName, date.Year, date.Month, date.Day);
            return builder.ToString();
        }
    }
    #endregion
}
