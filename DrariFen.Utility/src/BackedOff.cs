using System;
using System.Configuration;
using System.Timers;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Threading;

namespace DrariFen.Utility
{
    /// <summary>
    /// When reporting/logging events, be sure to be well behaved enough to comply with a back-off request sent by the
    /// systems.
    /// </summary>
    public class BackedOff
    {
        public static readonly BackedOff Instance = new BackedOff();

        public BackedOff()
        {

        }

        public void BackOffNeeded()
        {
            // If they are backed off, sleep for a while, otherwise just yield the current time slice.

            if (Instance.IsBackedOff())
            {
                // A one second pause per call throttles logging for as long as the deadline lies
                // in the future.
                System.Threading.Thread.Sleep(1000);
                return;
            }
            else
            {
                // Sleep(0) only gives up the rest of the time slice, so callers pay almost nothing
                // when not backed off.
                Thread.Sleep(0);
                return;
            }
        }


        /// <summary>
        /// Returns true if these logs have been backed off.
        /// </summary>
        /// <returns>True if the user should back-off logging.</returns>
        private bool IsBackedOff()
        {
            try
            {
                long lngBackoff = 0;
                // The key path is the configured registry base plus the primary email, so each
                // account keeps its own back-off deadline.
                using (RegistryKey regGartelix = Registry.CurrentUser.OpenSubKey(string.Format("{0}\\{1}", ConfigurationManager.AppSettings["Gartelix.RegistryBase"], ConfigManager.Instance.PrimaryEmail)))
                {
                    if (regGartelix != null)
                    {
                        string value = (string)regGartelix.GetValue("BackOffUntil", "0");
                        if (!string.IsNullOrEmpty(value))
                        {
                            lngBackoff = Convert.ToInt64(value);
                        }
                        regGartelix.Close();
                    }
                    else
                    {
                        return false;
                    }
                }
                // The stored value is compared as DateTime ticks, so it must be written as ticks
                // in local time; "0" or a missing value never backs off.
                return DateTime.Now.Ticks < lngBackoff;
            }
            catch (Exception ex)
            {
                // Any read or parse failure is treated as not backed off, so logging is never
                // blocked by a bad registry value.
                DBG.ERROR(ex.ToString());
                return false;
            }
        }
    }
}
