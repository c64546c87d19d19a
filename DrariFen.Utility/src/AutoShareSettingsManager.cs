/*
 * Reads every setting afresh from BackMeUp.xml each time a property is used, and this class keeps
 * no copy, so a value saved by the settings dialog appears on the next read. String settings go
 * through Get; the time-outs use GetSettingInt with their own defaults.
 */
namespace DrariFen.Utility
{
    /// <summary>
    /// The document store's addresses and time-outs from the [AutoShareSettings] section of
    /// BackMeUp.xml. Time-outs are in seconds, except PingTimeout (milliseconds).
    /// </summary>
    public sealed class AutoShareSettingsManager
    {
        public static readonly AutoShareSettingsManager Instance = new AutoShareSettingsManager();

        private AutoShareSettingsManager()
        {
        }

        public string ServerUrl
        {
            get { return Get("ServerUrl", string.Empty); }
        }

        public string UploadServerUrl
        {
            // When UploadServerUrl is not stored it takes ServerUrl's value, so setting only
            // ServerUrl gives both addresses the same value; with neither set, both are empty
            // strings.
            get { return Get("UploadServerUrl", ServerUrl); }
        }

        public int PingTimeout
        {
            // The default of 5000 is milliseconds, i.e. five seconds.
            get { return ConfigManager.Instance.GetSettingInt(ConfigManager.ConfigFile.BackMeUpXML, BackMeUpConfigInfo.AutoShareSettingsSection, BackMeUpConfigInfo.PingTimeout, 5000); }
        }

        public int DownloadTimeout
        {
            get { return ConfigManager.Instance.GetSettingInt(ConfigManager.ConfigFile.BackMeUpXML, BackMeUpConfigInfo.AutoShareSettingsSection, BackMeUpConfigInfo.DownloadTimeout, 30); }
        }

        public int UploadTimeout
        {
            get { return ConfigManager.Instance.GetSettingInt(ConfigManager.ConfigFile.BackMeUpXML, BackMeUpConfigInfo.AutoShareSettingsSection, BackMeUpConfigInfo.UploadTimeout, 60); }
        }

        private string Get(string key, string defaultValue)
        {
            return ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.BackMeUpXML, BackMeUpConfigInfo.AutoShareSettingsSection, key, defaultValue);
        }
    }
}
