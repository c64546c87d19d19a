/*
 * Finds running explorer processes by checking their process name, module file name, company and
 * description, then stops or starts them. StopExplorer kills each match and waits for it to exit.
 * StartExplorer launches explorer.exe from the windir directory only when no match is running, so
 * RestartExplorer's stop-then-start order ends with a newly launched instance. A failure in each
 * phase is rethrown as the matching exception type from ExplorerExceptions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace RestartExplorer
{
    public class ExplorerHelper
    {
        private const string ExplorerProcessName = "explorer";
        private const string ExplorerFileName = "explorer.exe";
        private const string ExplorerFileDescription = "windows explorer";
        private const string MicrosoftCompanyName = "microsoft corporation";

        /// <summary>
        /// This is read once, when the class is first used. If windir is unset the value is null,
        /// Path.Combine in StartExplorer throws, and the error surfaces as
        /// ExplorerStartupException.
        /// </summary>
        private static readonly string ExplorerFilePath = Environment.GetEnvironmentVariable("windir");

        public static void StopExplorer()
        {
            try
            {
                List<Process> processList = GetExplorerProcessList();
                foreach (Process process in processList)
                {
                    // Skips processes that ended after they were enumerated.
                    if (!process.HasExited)
                    {
                        process.Kill();
                        // Waiting ensures the process is gone before RestartExplorer calls
                        // StartExplorer, whose empty-list check would otherwise still see it and
                        // skip the launch.
                        process.WaitForExit();
                        process.Dispose();
                    }
                }
            }
            catch(Exception ex)
            {
                throw new ExplorerShutdownException(ex);
            }
        }

        public static void StartExplorer()
        {
            // This call sits outside the try, so an enumeration failure reaches the caller as
            // ExplorerEnumerationException rather than being wrapped again as a startup failure.
            List<Process> processList = GetExplorerProcessList();
            try
            {
                // Nothing is launched while any matching explorer is still running.
                if (processList.Count == 0)
                {
                    Process process = new Process();
                    ProcessStartInfo startInfo = new ProcessStartInfo();
                    startInfo.FileName = Path.Combine(ExplorerFilePath, ExplorerFileName);
                    process.StartInfo = startInfo;
                    if (!process.Start())
                    {
                        throw new Exception("Process.Start() of explorer process returned false");
                    }
                }
            }
            catch(Exception ex)
            {
                throw new ExplorerStartupException(ex);
            }
        }

        public static void RestartExplorer()
        {
            StopExplorer();
            StartExplorer();
        }

        private static List<Process> GetExplorerProcessList()
        {
            List<Process> processList = new List<Process>();
            try
            {
                Process[] allProcesses = Process.GetProcesses();
                foreach (Process process in allProcesses)
                {
                    // All five checks must pass. Any exception thrown while reading MainModule or
                    // its version info, such as for a process whose module cannot be read, ends
                    // the whole scan.
                    if (process.ProcessName.ToLower() == ExplorerProcessName && Path.GetFileName(process.MainModule.FileName).ToLower() == ExplorerFileName
                         && process.MainModule.FileVersionInfo.CompanyName.ToLower() == MicrosoftCompanyName
                         && process.MainModule.FileVersionInfo.FileDescription.ToLower() == ExplorerFileDescription 
                         && Path.GetFileName(process.MainModule.FileVersionInfo.FileName).ToLower() == ExplorerFileName)
                    {
                        processList.Add(process);
                    }
                    else
                    {
                        // Non-matching processes are released here, while matches are returned to
                        // the caller.
                        process.Dispose();
                    }
                }
            }
            catch(Exception ex)
            {
                throw new ExplorerEnumerationException(ex);
            }
            return processList;
        }
    }
}
