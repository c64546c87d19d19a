using System;

namespace DrariFen.Utility
{
    /// <summary>
    /// One &lt;versioncurrent&gt; entry of the update server's reply. DirectDownload holds the
    /// text "True" when the URL is the installer itself rather than a download page.
    /// </summary>
    public class UpdateVersionItem
    {
        public Version Version = new Version(0, 0, 0);
        public string Description = string.Empty;
        public string URL = string.Empty;
        public string Lang = string.Empty;
        public string DirectDownload = string.Empty;
    }
}
