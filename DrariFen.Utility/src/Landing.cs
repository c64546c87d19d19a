using System;

namespace DrariFen.Utility
{
    /// <summary>
    /// The product's web pages (help, upgrade, privacy...). Each page's address is the [Landing]
    /// key of its name in BackMeUp.xml, or else [Landing] BaseUrl followed by the name.
    /// </summary>
    public sealed class Landing
    {
        public enum PageType
        {
            None,
            AppUnInstall,
            AppUpdate,
            ForgotPassword,
            HELP,
            LEARN_MORE_ABOUT_MIVITEC,
            LearnMoreDragAndDrop,
            LearnMoreGDrive,
            Loginhelp,
            PremierEdition,
            PrivacyPolicy,
            RegistrationLaunch,
            ShutterFly,
            StorageQuota,
            UPGRADE,
            Video,
            WhatsThisLink,
            license_renew_instructions,
            license_renew_instructions_gmail,
        }

        private Landing()
        {
        }

        /// <summary>
        /// The page's address; empty for None or when no address is set.
        /// </summary>
        public static string LandingURL(PageType pageType)
        {
            if (pageType == PageType.None)
                return string.Empty;
            ConfigManager cm = ConfigManager.Instance;
            string url = cm.GetSettingStr(ConfigManager.ConfigFile.BackMeUpXML, "Landing", pageType.ToString(), string.Empty);
            if (string.IsNullOrEmpty(url))
            {
                string baseUrl = cm.GetSettingStr(ConfigManager.ConfigFile.BackMeUpXML, "Landing", "BaseUrl", string.Empty);
                if (!string.IsNullOrEmpty(baseUrl))
                    url = baseUrl + pageType.ToString();
            }
            return url;
        }

        public static void DoRedirectLanding(PageType pageType)
        {
            DoRedirectLanding(LandingURL(pageType));
        }

        /// <summary>
        /// Opens the address in the browser; an empty one is only logged.
        /// </summary>
        public static void DoRedirectLanding(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                DBG.WARNING("Landing::DoRedirectLanding - no address for this page");
                return;
            }
            InternetBrowser.LaunchBrowser(url);
        }
    }
}
