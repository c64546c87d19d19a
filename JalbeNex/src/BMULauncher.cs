/*
 * Starts one edition of a desktop application, chosen by configuration, and allows only one
 * launcher per configured identifier. Main sets up logging, the per-user registry key and the UI
 * culture. Inside a single-instance guard it calls DoMain, and afterwards it may start an updater
 * from the install directory. DoMain takes the executable and the registered window-message names
 * from ConfigManager.Instance.ProductType. It then either sends the open message to a monitor
 * window that is already running, or uses registry flags and the last boot time to decide whether
 * to start the executable through LaunchApp. The static message ids are set in DoMain before any
 * message is sent.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Configuration;
using System.Reflection;
using System.Resources;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using DrariFen.Interop;
using DrariFen.Utility;
using System.Management;

namespace DrariFen.Launcher
{
    /// <summary>
    /// The LinkDemand for FullTrust means any code that links to this type's members must itself
    /// hold full trust under code access security.
    /// </summary>
    [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
    public sealed class BMULauncher : System.Windows.Forms.Form
    {
        #region variables

        /// <summary>
        /// Holds the id returned by RegisterWindowMessage. The same string gives the same id in
        /// every process of the session, so separate processes agree on it. DoMain sets it
        /// according to the edition.
        /// </summary>
        static uint sQuitGartelixMessage;
        /// <summary>
        /// DoMain sends this to the monitor window when that window is already present, instead of
        /// starting a second copy.
        /// </summary>
        static uint sOpenGartelixMessage;
        /// <summary>
        /// Registered only in the AutoShare branch of DoMain, so it stays 0 for every other
        /// edition.
        /// </summary>
        static uint sShareGartelixMessage;
        #endregion  //  variables

        #region attributes
        private string mArgString;
        private string mUpdateCmd;
        static string mProductName;
        /// <summary>
        /// Designer container, which Dispose releases when it is not null.
        /// </summary>
        private System.ComponentModel.Container components;
        #endregion  //  attributes

        /// <summary>
        /// Applies the localized form resources, then makes the form borderless with no minimize or
        /// maximize box. Layout is suspended around these changes so they take effect in one pass.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BMULauncher));
            this.SuspendLayout();
            // 
            // BMULauncher
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BMULauncher";
            this.ResumeLayout(false);
        }

        #region constructor
        public BMULauncher(string argString, string updateCmd) {
            InitializeComponent();
            mArgString = argString;
            mUpdateCmd = updateCmd;
        }

        #endregion //  constructor

        #region methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }

            // An exception thrown while the base form tears down is written to the log and not
            // rethrown, so no error leaves this method.
            try
            {
                base.Dispose(disposing);
            }
            catch (Exception e)
            {
                DBG.ERROR(e.ToString());
            }
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                // Failures in log setup are swallowed, so the launcher still runs without a log
                // file.
                DBG.AddListener(@"JalbeNex.exe.log");
            }
            catch { }
            
            // Makes sure the per-user registry key exists. OpenSubKey returns null when the key is
            // missing, and that triggers the create step. DoMain later reads and writes the same
            // path.
            using (RegistryKey baseReg = Registry.CurrentUser.OpenSubKey(ConfigurationManager.AppSettings["Gartelix.RegistryBase"]))
            {
                if (baseReg == null)
                {
                    DBG.INFO("Registry Key does not exist");
                    // CreateSubKey opens the key if it already exists, so this step also succeeds
                    // if another process created the key in the meantime.
                    RegistryKey baseReg1 = Registry.CurrentUser.CreateSubKey(ConfigurationManager.AppSettings["Gartelix.RegistryBase"]);
                    if (baseReg1 != null)
                    {
                        DBG.INFO("Registry Key created successfully");
                    }
                    else
                    {
                        DBG.INFO("Registry Key creation failed");
                    }
                }
            }
            ResourceManager resources = new ResourceManager("DrariFen.Launcher.FormStrings", Assembly.GetExecutingAssembly());
            // The culture name comes from app settings. Passing false makes the culture ignore the
            // user's own overrides of its settings.
            CultureInfo ci = new CultureInfo(ConfigurationManager.AppSettings["CurrentCulture"], false);
            // Setting the UI culture makes resources.GetString below return strings for that
            // culture, falling back to neutral resources.
            Thread.CurrentThread.CurrentUICulture = ci;

                // Determine Monitor Shell using the Gartelix AutoBackup Launcher
                try
                {
                    string theApplicationIdentifier = ConfigurationManager.AppSettings["ApplicationIdentifier"];
                    DBG.INFO("Application Identifier: " + theApplicationIdentifier);

                    // The guard is built from the configured identifier, so launchers that share
                    // an identifier exclude each other. It stays held for the whole of DoMain and
                    // is released when the using block ends.
                    using (SingleInstance oneInstance = new SingleInstance(theApplicationIdentifier))
                    {
                        // In the first instance, DoMain runs to completion before
                        // RaiseOtherProcess, so its launch or message happens while the guard is
                        // held. A later instance launches nothing and only calls
                        // RaiseOtherProcess.
                        if (oneInstance.IsSingleInstance)
                        {
                            //  This the one-and-only instance of BMU.
                            //  Fire up the BMU.
                            DoMain(args);
                            oneInstance.RaiseOtherProcess();
                        }
                        else
                        {
                            DBG.WARNING("BMUMonitorShell::Main - another instance of Gartelix Send is already running.");
                            oneInstance.RaiseOtherProcess();
                        }
                    }
                }
                catch (System.ApplicationException)
                {
                    //  an already exists dialog message
                    DBG.ERROR("BMULauncher::Main - unable to acquire single-instance mutex. There is another instance running in a different user session.");
                    // This branch runs when SingleInstance throws ApplicationException, which the
                    // log text ties to an instance in another user session. The event goes to the
                    // event log, and the user sees a localized message whose text and caption take
                    // the launcher name as {0}.
                    EventLog.WriteEntry(@"Gartelix Send Launcher", @"Unable to run AutoBackup Launcher because it is already running in a different user session.", System.Diagnostics.EventLogEntryType.Error);
                    MessageBox.Show(String.Format(resources.GetString("SingleInstanceMsg.Text"), "Gartelix Send Launcher"),
                        String.Format(resources.GetString("SingleInstanceCaption.Text"), "Gartelix Send Launcher"));
                } catch (Exception ex)
                {
                    // Any other failure while creating the guard is only logged, and execution
                    // falls through to the update check.
                    DBG.ERROR("BMULauncher::Main - exception creating SingleInstance: " + ex.ToString());
                }

                // Runs after the single-instance block in every case, including a second instance
                // or a caught exception. The updater can therefore start even when nothing else
                // was launched. Any error here is ignored.
                try 
                {
                    String EnableCheckUpdates = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.User, "Update", "EnableCheckUpdates", bool.TrueString);
                    // CompareTo is case-sensitive here, so only the exact text True enables the
                    // check; a lower-case true leaves it off.
                    if (EnableCheckUpdates.CompareTo(bool.TrueString) == 0)
                    {
                        // The updater is looked for in the install directory, and nothing happens
                        // if the file is missing.
                        String updaterpath = Path.Combine(ConfigManager.Instance.InstallDir, "ElneRel.exe");
                        if (File.Exists(updaterpath))
                            Process.Start(updaterpath);
                    }
                }
                catch
                {}
        }

        /// <summary>
        /// Chooses the edition, then either signals an already running window or starts the
        /// edition's executable. It returns early after sending the open message.
        /// </summary>
        static void DoMain(string[] args)
        {
            ResourceManager resources = new ResourceManager("MemoeSync.Launcher.FormStrings", Assembly.GetExecutingAssembly());
            CultureInfo ci = new CultureInfo(ConfigurationManager.AppSettings["CurrentCulture"], false);
            Thread.CurrentThread.CurrentUICulture = ci;

            // Logs each raw argument before the arguments are parsed again for the launch.
            foreach (string s in args) {
                DBG.INFO("args = " + s);
            }
            
            // Determine Monitor Shell using the Gartelix AutoBackup Launcher
                bool runAtSysStartup = true;

                // IsBMUInstalled returns true, so IsBMUConfigured always runs here.
                if (IsBMUInstalled()) {
                    IsBMUConfigured();
                }
                // proc stays null for the Sync and backup editions, which changes the running
                // check below.
                Process[] proc = null;
                string bmuCmd = null;
                string monitorShell = null;

                // Check for autostart since app was launched via autostart
                try 
                {
                    string objNeedToCheckAutoStart = null;
                    // When the key is absent the value is null, and Convert.ToBoolean of a null
                    // string gives false. The check is then skipped and runAtSysStartup stays
                    // true.
                    objNeedToCheckAutoStart = ConfigurationManager.AppSettings[ "NeedToCheckAutoStart" ];
                    //if the key "NeedToCheckAutoStart" does not exist then no need to go further
                    if(objNeedToCheckAutoStart != null || objNeedToCheckAutoStart != string.Empty)
                    {
                        // Any text other than True or False, in any case, makes Convert.ToBoolean
                        // throw FormatException. The empty catch below absorbs it and leaves
                        // runAtSysStartup unchanged.
                        bool NeedToCheckAutoStart = Convert.ToBoolean(objNeedToCheckAutoStart);
                        if(NeedToCheckAutoStart)
                        {
                            DBG.INFO("NeedToCheckAutoStart = " + objNeedToCheckAutoStart);
                            // AutoStart is read from the machine-wide hive, under the same path as
                            // the per-user key. If that key is missing, runAtSysStartup stays
                            // true.
                            using (RegistryKey reg = Registry.LocalMachine.OpenSubKey(ConfigurationManager.AppSettings["Gartelix.RegistryBase"]))
                            {
                                if(reg != null)
                                {
                                    // A missing AutoStart value yields the default "True". If the
                                    // value is stored as a number, the cast to string throws and
                                    // the catch below ends the check.
                                    string objAutoStart = (string)reg.GetValue("AutoStart", "True");
                                    if(objAutoStart != null || objAutoStart != string.Empty)
                                    {
                                        runAtSysStartup = Convert.ToBoolean(objAutoStart);
                                        DBG.INFO("AutoStart = " + runAtSysStartup);
                                    }
                                    reg.Close();
                                }
                            }
                        }
                        else
                        {
                            DBG.INFO("Don't need to check if start-up is required ");
                        }
                    }
                }
                catch (Exception) {}

                // ProductType decides everything that follows: the message names, the executable,
                // and whether a running process is required.
                DBG.INFO("ProductType: " + ConfigManager.Instance.ProductType);

                // Determine if we are in sync or backup
                if (ConfigManager.Instance.ProductType == "Sync")
                {
                    sQuitGartelixMessage = User32.RegisterWindowMessage("QuitGartelixAutoSync");
                    sOpenGartelixMessage = User32.RegisterWindowMessage("OpenGartelixAutoSync");
                    bmuCmd = "GartelixAutoSync.exe";
                }
                else if (ConfigManager.Instance.ProductType == "AutoShare")
                {
                    sQuitGartelixMessage = User32.RegisterWindowMessage("QuitGartelixAutoShare");
                    sOpenGartelixMessage = User32.RegisterWindowMessage("OpenGartelixAutoShare");
                    sShareGartelixMessage = User32.RegisterWindowMessage("ShareGartelixAutoShare");
                    bmuCmd = "GartelixShare.exe";
                    proc = Process.GetProcessesByName(@"GartelixShare");
                }
                else if (ConfigManager.Instance.ProductType == "Send")
                {
                    sQuitGartelixMessage = User32.RegisterWindowMessage("QuitGartelixSend");
                    sOpenGartelixMessage = User32.RegisterWindowMessage("OpenGartelixSend");
                    bmuCmd = "GartelixSend.exe";
                    proc = Process.GetProcessesByName(@"GartelixSend");
                }
                else if (ConfigManager.Instance.ProductType == "Connect")
                {
                    sQuitGartelixMessage = User32.RegisterWindowMessage("QuitMiviTec");
                    sOpenGartelixMessage = User32.RegisterWindowMessage("OpenMiviTec");
                    bmuCmd = "MiviTec.exe";
                    proc = Process.GetProcessesByName(@"MiviTec");
                }
                else
                {
                    // Any product type not matched above, including null, falls through to the
                    // backup edition.
                    sQuitGartelixMessage = User32.RegisterWindowMessage("QuitGartelixAutoBackup");
                    sOpenGartelixMessage = User32.RegisterWindowMessage("OpenGartelixAutoBackup");
                    bmuCmd = "GartelixBackup.exe";
                }
                // The same setting is used here as a window title and in CheckAndQuitGartelixShare
                // as a process name.
                monitorShell = ConfigurationManager.AppSettings["MonitorShellWindow"];
                DBG.INFO("Monitor Shell Window: " + monitorShell);
                // Determine if monitor shell is running
                int monitorShellWindow = User32.FindWindow(null, monitorShell);
                // The open message is sent only when the monitor window exists and, for editions
                // that look up processes, a matching process is running. With the Sync or backup
                // editions proc is null, so the window alone decides.
                if (monitorShellWindow > 0 && (proc == null || proc.Length > 0))
                {
                    DBG.INFO("Send OpenGartelixMessage to " + bmuCmd);
                    // SendMessage blocks until the target window has handled the open message.
                    User32.SendMessage(monitorShellWindow, sOpenGartelixMessage, 0, 0);
                    return;
                }

                // Start monitor shell, if it isn't running
                if (runAtSysStartup)
                {
                    // These defaults make every edition other than AutoShare launch at once,
                    // because only AutoShare reads the per-user flags.
                    bool fRunAtStartup = true;
                    DateTime fRunAtStartupLastUpdate = DateTime.MinValue;
                    if (ConfigManager.Instance.ProductType == "AutoShare")
                    {
                        try
                        {
                            // read run at startup
                            using (RegistryKey baseReg = Registry.CurrentUser.OpenSubKey(ConfigurationManager.AppSettings["Gartelix.RegistryBase"]))
                            {
                                if (baseReg != null)
                                {
                                    // Convert.ToBoolean on an object accepts the text True or
                                    // False as well as numbers, where any nonzero value is true.
                                    object objRunAtStartup = baseReg.GetValue("RunAtStartup", "True");
                                    if (objRunAtStartup != null || objRunAtStartup != string.Empty)
                                    {
                                        fRunAtStartup = Convert.ToBoolean(objRunAtStartup);
                                        DBG.INFO("RunAtStartup = " + fRunAtStartup);
                                    }
                                    // A missing timestamp falls back to DateTime.MinValue as text,
                                    // which parses back to MinValue. DateTime.Parse uses the
                                    // current culture, so it must read what SetValue wrote below,
                                    // which is DateTime.Now converted to text.
                                    object objRunAtStartupLastUpdate = baseReg.GetValue("RunAtStartupLastUpdate", DateTime.MinValue.ToString());
                                    if (objRunAtStartupLastUpdate != null || objRunAtStartupLastUpdate != string.Empty)
                                    {
                                        fRunAtStartupLastUpdate = DateTime.Parse((string)objRunAtStartupLastUpdate);
                                        DBG.INFO("RunAtStartupLastUpdateTime = " + fRunAtStartupLastUpdate);
                                    }
                                    baseReg.Close();
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // A failed read keeps any flag already set, so a bad timestamp after a
                            // good RunAtStartup value still keeps that RunAtStartup value.
                            DBG.ERROR("DoMain: " + e.Message + " " + e.StackTrace);
                        }
                    }

                    // when the app is started at boot, run the Autoshare regardless of whether the time stamp of 
                    // the app is higher than the time the app was last run
                    if (fRunAtStartup)
                    {
                        // When the flag is set, the launch happens no matter how the stored
                        // timestamp compares with the boot time.
                        DBG.INFO("Try to launch " + bmuCmd);
                        StringBuilder argString = new StringBuilder();

                        // Rebuilds a command line from the parsed arguments: each key becomes
                        // "--key value", and a bool value becomes a bare "--key". For example, a
                        // bool key silent and a key path with value x give "--silent  --path x ".
                        HybridDictionary dict = ArgumentsParser.Parse(args);
                        foreach (string key in dict.Keys)
                        {
                            argString.AppendFormat("--{0} {1} ", key, dict[key].GetType() == typeof(bool) ? "" : dict[key]);
                        }
                        // The update command is empty, but LaunchApp still joins it after a space.
                        LaunchApp(argString.ToString(), string.Empty, bmuCmd);
                    }
                    else
                    {
                        if (!fRunAtStartup)
                        {
                            // Launches only when the timestamp was written after the last boot.
                            // With no stored timestamp the value is MinValue, which is not later
                            // than a valid boot time, so the else branch stores the current time.
                            // The next run in the same boot then finds a later timestamp and
                            // launches. If the boot time cannot be read it is MinValue, and any
                            // stored timestamp other than MinValue launches.
                            if (fRunAtStartupLastUpdate > GetLastStartupTime())
                            {
                                DBG.INFO("Try to launch " + bmuCmd);
                                StringBuilder argString = new StringBuilder();

                                HybridDictionary dict = ArgumentsParser.Parse(args);
                                foreach (string key in dict.Keys)
                                {
                                    argString.AppendFormat("--{0} {1} ", key, dict[key].GetType() == typeof(bool) ? "" : dict[key]);
                                }
                                LaunchApp(argString.ToString(), string.Empty, bmuCmd);
                            }
                            else
                            {
                                // reset the timestamp
                                try
                                {
                                    // CreateSubKey opens the key for writing, or creates it; the
                                    // earlier OpenSubKey call opened it read-only.
                                    using (RegistryKey baseReg = Registry.CurrentUser.CreateSubKey(ConfigurationManager.AppSettings["Gartelix.RegistryBase"]))
                                    {
                                        if (baseReg != null)
                                        {
                                            baseReg.SetValue("RunAtStartupLastUpdate", DateTime.Now);
                                            baseReg.Close();
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    DBG.ERROR("DoMain: " + e.Message + " " + e.StackTrace);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Reached when AutoStart in the machine hive is false and no running window
                    // was found.
                    DBG.INFO("Don't need to launch " + bmuCmd);
                }
        }

        /// <summary>
        /// Turns a WMI CIM date string into a DateTime. It returns DateTime.MinValue when the text
        /// has no dot or the cut piece is not 18 characters long.
        /// </summary>
        private static DateTime ParseCIMDateTime(string wmiDate)
        {
            DateTime parsedDate = DateTime.MinValue;
            //  format: "yyyyMMddHHmmss.ffffff±UUU"
            //  UUU accounts for the local computer's different timezones
            if (wmiDate != null && wmiDate.IndexOf('.') != -1)
            {
                // Keeps the text up to three digits past the dot, dropping the rest of the
                // fraction and the offset. With 14 date digits the dot sits at index 14, so the
                // cut is 14 + 4 = 18 characters and passes the check below. Characters 15 to 17
                // become the milliseconds.
                string simpleDate = wmiDate.Substring(0, (wmiDate.IndexOf('.') + 4));
                if (simpleDate.Length == 18)
                {
                    int year = Convert.ToInt32(simpleDate.Substring(0, 4));
                    int month = Convert.ToInt32(simpleDate.Substring(4, 2));
                    int day = Convert.ToInt32(simpleDate.Substring(6, 2));
                    int hour = Convert.ToInt32(simpleDate.Substring(8, 2));
                    int minute = Convert.ToInt32(simpleDate.Substring(10, 2));
                    int second = Convert.ToInt32(simpleDate.Substring(12, 2));
                    int millisecond = Convert.ToInt32(simpleDate.Substring(15, 3));

                    // The offset is dropped, so the result is the clock time as written, with an
                    // unspecified DateTimeKind. Field values out of range make the constructor
                    // throw.
                    parsedDate = new DateTime(year, month, day, hour, minute, second, millisecond);
                }
            }
            return parsedDate;
        }
        
        /// <summary>
        /// Queries Win32_OperatingSystem and returns the first boot time that parses. It returns
        /// MinValue when WMI reports an error or nothing parses. Only ManagementException is caught
        /// here.
        /// </summary>
        private static DateTime GetLastStartupTime()
        {
            DateTime startupTime = DateTime.MinValue;
            ManagementObjectSearcher wmiObject;

            try
            {
                wmiObject = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_OperatingSystem");

                foreach (ManagementObject row in wmiObject.Get())
                {
                    // If LastBootUpTime is null, ToString throws an exception that the catch below
                    // does not handle.
                    DateTime lastStartup = ParseCIMDateTime(row["LastBootUpTime"].ToString());
                    if (lastStartup != DateTime.MinValue)
                    {
                        startupTime = lastStartup;
                        break;
                    }
                }
            }
            catch (ManagementException wmie)
            {
                DBG.ERROR("An error occurred while querying for WMI data: " + wmie.Message);
                startupTime = DateTime.MinValue;
            }

            return startupTime;
        }

        /// <summary>
        /// Returns the time since the last boot, or a zero span when no boot time parses. Unlike
        /// GetLastStartupTime, it does not stop at the first row, so the last row that parses wins,
        /// and it catches no exception.
        /// </summary>
        private static TimeSpan GetUptime()
        {
            TimeSpan uptime = new TimeSpan();

            ManagementClass mWin32OperatingSystem = new ManagementClass("Win32_OperatingSystem");
            ManagementObjectCollection colOperatingSystems = mWin32OperatingSystem.GetInstances();

            foreach (ManagementObject mOperatingSystem in colOperatingSystems)
            {
                DateTime lastStartup = ParseCIMDateTime(mOperatingSystem["LastBootUpTime"].ToString());
                if (lastStartup != DateTime.MinValue)
                {
                    // Both sides are local clock times, because ParseCIMDateTime drops the offset.
                    uptime = (DateTime.Now - lastStartup);
                }
            }

            return uptime;
        }

        /// <summary>
        /// Kills the monitor process only when exactly one process with that name exists and a
        /// per-user quit window is present. Errors are logged.
        /// </summary>
        private static void CheckAndQuitGartelixShare()
        {
            try
            {
                string monitorShell = ConfigurationManager.AppSettings["MonitorShellWindow"];
                // The quit window title is the configured prefix joined to the user name by an
                // underscore, so another user's window does not match.
                string monitorShellQuit = string.Format(@"{0}_{1}", ConfigurationManager.AppSettings["MonitorShellWindowQuit"], Environment.UserName);
                int wndHandle = User32.FindWindow(null, monitorShellQuit);
                // GetProcessesByName expects a process name without the .exe extension.
                Process[] bmu = Process.GetProcessesByName(monitorShell);
                if (bmu != null && bmu.Length == 1 && wndHandle > 0)
                {
                    bmu[0].Kill();
                    // Close releases this Process object's resources; Kill does not wait for the
                    // process to exit.
                    bmu[0].Close();
                }
            }
            catch (Exception ex)
            {
                DBG.ERROR(ex.ToString());
            }
        }

        /// <summary>
        /// Starts the executable that ConfigManager.PathToConfig resolves, with the arguments
        /// followed by a space and updateCmd, in the install directory. If the resolved file does
        /// not exist, nothing starts and the case is only logged.
        /// </summary>
        private static void LaunchApp(String argString, string updateCmd, String szGartelixApp)
        {
            string szArgs = String.Format("{0} {1}", argString, updateCmd);
            string szCommand = ConfigManager.Instance.PathToConfig(szGartelixApp);
            ProcessStartInfo psiGartelix = new ProcessStartInfo(szCommand);
            psiGartelix.Arguments = szArgs;
            psiGartelix.ErrorDialog = true;
            // With shell execute on, ErrorDialog makes Windows show an error dialog when the start
            // fails.
            psiGartelix.UseShellExecute = true;
            //Set the default working directory to the install directory
            psiGartelix.WorkingDirectory = ConfigManager.Instance.InstallDir;
            if (File.Exists(szCommand))
            {
                Process.Start(psiGartelix);
            }
            else
            {
                DBG.ERROR("Application doesn't exist: " + szCommand);
            }
        }

        private static bool IsBMUInstalled()
        {
            return true;
        }

        private static bool IsBMUConfigured()
        {
            // True when the backup rules file exists under the application data path that
            // ConfigManager resolves.
            return File.Exists(ConfigManager.Instance.AppDataPath(@"Data\BackupRules.xml"));
        }
        #endregion  //  methods
    }
}
