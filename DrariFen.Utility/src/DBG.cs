/*
 * Writes log messages through System.Diagnostics.Trace, filtered by a configurable TraceSwitch,
 * and can add a rolling text file under the local application data folder as a listener.
 * AddListener should run first so output reaches the file. Every public logging method passes a
 * TraceLevel to Emit. On its first call, Emit writes a banner with the executable path, versions
 * and start time, then one line for each message that passes the switch. Exceptions raised while
 * logging are swallowed and sent to an attached debugger instead.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Diagnostics;

namespace DrariFen.Utility {    
    public class DBG {
        /// <summary>
        /// Static and shared by all callers; it is cleared after the banner is written, so the
        /// banner normally appears once per process.
        /// </summary>
        static bool sFirstCall = true;
        /// <summary>
        /// The level comes from the "DebugLevel" switch in the application configuration, and Emit
        /// compares each message's level against it.
        /// </summary>
        public static TraceSwitch sDebugLevel = new TraceSwitch("DebugLevel", "Debug Level");

        public static void AddListener(string path) {
            string appData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
            // Logs go to <LocalApplicationData>\temp\logs.
            appData += "\\temp\\logs";

            if (!Directory.Exists(appData)) {
                try {
                    Directory.CreateDirectory(appData);
                }
                catch (Exception) {
                    // If the folder can't be created, no listener is added, and trace output
                    // reaches only the listeners that already exist.
                    return;
                }
            }

            // The path is a file name inside the logs folder, so "DraveDor.exe.log" becomes
            // <LocalApplicationData>\temp\logs\DraveDor.exe.log.
            string fullPath = appData + @"\" + path;
            RollingTextWriterTraceListener sTraceListener = new RollingTextWriterTraceListener(fullPath);
            Trace.Listeners.Add(sTraceListener);
        }


        public static void INFO(string info) {
            Emit(TraceLevel.Info, info);
        }


        private static void Emit(TraceLevel level, string s) {
            try {
                // The banner is written before the level check, so it appears even when the switch
                // filters out the message that triggered it.
                if (sFirstCall) {
                    Trace.WriteLine("");
                    Trace.WriteLine("");
                    Trace.WriteLine("======================================================");
                    Trace.WriteLine("Path: " + Application.ExecutablePath);
                    Trace.WriteLine("Version: " + Application.ProductVersion);
                    Trace.WriteLine("Start Time: " + DateTime.Now.ToString());
                    Trace.WriteLine("Build Version: " + VersionInfo.GetBuildVersion());
                    Trace.WriteLine("======================================================");

                    sFirstCall = false;
                }

                // TraceLevel runs Off=0, Error=1, Warning=2, Info=3, Verbose=4, and a message
                // passes when its level is at or below the switch. With the switch at Info, Error,
                // Warning and Info lines are written but Verbose lines are not.
                if (level <= sDebugLevel.Level) {
                    Trace.WriteLine(string.Format("{0}: {1} (tid {2}) - {3}",
                        level.ToString().Substring(0, 1),
                        DateTime.Now,
                        Thread.CurrentThread.Name,
                        s));
                }
            }
            catch (Exception e) {
                //Do nothing...no other way to log.
                Debugger.Log(1, "Debugger Error", e.Message);
            }
        }


        public static void ERROR(string error) {
            Emit(TraceLevel.Error, error);
        }


        public static void WARNING(string warning) {
            Emit(TraceLevel.Warning, warning);
        }


        public static void VERBOSE(string verbose) {
            Emit(TraceLevel.Verbose, verbose);
        }


        public static void DEBUG_INFO(string info) {
            // Uses the same level as VERBOSE, so both are filtered identically.
            Emit(TraceLevel.Verbose, info);
        }


        /// <summary>
        /// Logs the message as an error only when the condition does not hold.
        /// </summary>
        public static void ASSERT_ERROR(bool condition, string error) {
            if (!condition) {
                Emit(TraceLevel.Error, error);
            }
        }
    }
}
