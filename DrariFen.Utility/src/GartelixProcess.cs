using System;
using System.Diagnostics;

namespace DrariFen.Utility
{
    /// <summary>
    /// Diagnostics about this process, written to the log.
    /// </summary>
    public sealed class GartelixProcess
    {
        [Flags]
        public enum Stat
        {
            WorkingSet = 1,
            PrivateBytes = 2,
            ManagedHeap = 4,
            ALL = WorkingSet | PrivateBytes | ManagedHeap,
        }

        private GartelixProcess()
        {
        }

        /// <summary>
        /// Logs the chosen memory figures, in KB, tagged so that log lines can be told apart.
        /// </summary>
        public static void LogMemStats(string tag, Stat stats)
        {
            using (Process p = Process.GetCurrentProcess())
            {
                string line = "MemStats " + tag + ":";
                if ((stats & Stat.WorkingSet) != 0)
                    line += " WorkingSet=" + (p.WorkingSet64 / 1024) + "KB";
                if ((stats & Stat.PrivateBytes) != 0)
                    line += " PrivateBytes=" + (p.PrivateMemorySize64 / 1024) + "KB";
                if ((stats & Stat.ManagedHeap) != 0)
                    line += " ManagedHeap=" + (GC.GetTotalMemory(false) / 1024) + "KB";
                DBG.VERBOSE(line);
            }
        }
    }
}
