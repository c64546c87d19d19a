using System;
using System.Diagnostics;

namespace DrariFen.Utility
{
    public sealed class InternetBrowser
    {
        private InternetBrowser()
        {
        }

        /// <summary>
        /// Opens the URL in the default browser. A failure is logged, not thrown.
        /// </summary>
        public static void LaunchBrowser(string url)
        {
            try
            {
                Process.Start(url);
            }
            catch (Exception e)
            {
                DBG.ERROR("InternetBrowser::LaunchBrowser(" + url + ") - " + e.ToString());
            }
        }
    }
}
