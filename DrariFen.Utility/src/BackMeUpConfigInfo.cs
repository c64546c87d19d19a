/*
 * Names the settings file config\BackMeUp.xml and the section and key strings read inside it,
 * grouped by region; section constants end in Section. Each is a const string, so its value is
 * copied into every calling assembly at build time, and a changed value reaches callers only after
 * they are rebuilt. The class holds names only, with no defaults or parsed values.
 */
namespace DrariFen.Utility
{



    /// <summary>
    /// Key and section names used in BackMeUp.xml.
    /// </summary>
    public class BackMeUpConfigInfo
    {
        #region Declarations

        /// <summary>
        /// This is the actual file name
        /// </summary>
        public const string BackMeUpXML = @"config\BackMeUp.xml";


        #region BackOff
        /// <summary>
        /// Key strings carry their own units, e.g. WaitIntervalSeconds in seconds and
        /// SystemIdleWaitMinutes in minutes; other keys use MSecs or Mins, and some, such as
        /// SleepInterval, name no unit.
        /// </summary>
        public const string BackOffSection = "BackOff";
        public const string WaitIntervalSeconds = "WaitIntervalSeconds";
        public const string SystemIdleWaitMinutes = "SystemIdleWaitMinutes";
        #endregion BackOff

        #region Behavior
        public const string BehaviorSection = "Behavior";
        public const string EnableNetSource = "EnableNetSource";
        public const string ShowUserAppsInQuickPickList = "ShowUserAppsInQuickPickList";
        public const string EnableBackOff = "EnableBackOff";
        public const string BackOffOnMainUI = "BackOffOnMainUI";
        public const string ForceRegister = "ForceRegister";
        public const string ScanTagsTimerInMSecs = "ScanTagsTimerInMSecs";
        public const string TallyTimerInMSecs = "TallyTimerInMSecs";
        public const string ExpireTimerMSecs = "ExpireTimerMSecs";
        public const string ExpireReminderTimerMSecs = "ExpireReminderTimerMSecs";
        public const string DailySummaryTimerMSecs = "DailySummaryTimerMSecs";
        public const string MidSyncMarkVerifyTimerIntervalInMins = "MidSyncMarkVerifyTimerIntervalInMins";
        public const string MidFullSyncTimeIntervalInMins = "MidFullSyncTimeIntervalInMins";
        #endregion Behavior

        #region BackupController
        public const string BackupControllerSection = "BackupController";
        public const string SleepInterval = "SleepInterval";
        #endregion BackupController

        #region eSellerate
        public const string eSellerateSection = "eSellerate";
        /// <summary>
        /// Unlike the constant names, most of these key strings start in lowercase, e.g.
        /// PublisherID holds "publisherId" and ErrorURL holds "errorUrl", while SerialNumber and
        /// UpgradeNumber keep a capital. XML names are case-sensitive, so the strings, not the
        /// constant names, must match the file.
        /// </summary>
        public const string PubKey = "pubKey";
        public const string SerialNumber = "SerialNumber";
        public const string PublisherID = "publisherId";
        public const string eSellerID = "eSellerId";
        public const string PreviewID = "previewId";
        public const string ErrorURL = "errorUrl";
        public const string OpeningTitle = "openingTitle";
        public const string OpeningText = "openingText";
        public const string TrackingID = "trackingId";
        public const string AffiliateID = "affiliateId";
        public const string CouponID = "couponId";
        public const string ActivationID = "activationId";
        public const string UpgradeNumber = "UpgradeNumber";
        #endregion eSellerate

        #region ProductInfo
        public const string ProductInfoSection = "ProductInfo";
        public const string ProductLevel = "ProductLevel";
        public const string ProductType = "ProductType";
        public const string OEM = "OEM";
        #endregion ProductInfo

        #region Update
        public const string UpdateSection = "Update";
        public const string UpdateURL = "UpdateURL";
        public const string BuildType = "BuildType";
        public const string Parameter = "Parameter";
        public const string Enabled = "Enabled";
        #endregion Update

        #region User
        public const string UserSection = "User";
        public const string AnonymousId = "AnonymousId";
        #endregion User

        #region Register
        /// <summary>
        /// Register, Validate and AutoShareSettings each get only a section name here; this class
        /// declares no keys under them.
        /// </summary>
        public const string RegisterSection = "Register";
        #endregion Register

        #region Validate
        public const string ValidateSection = "Validate";
        #endregion Validate

        #region AutoShareSettings
        public const string AutoShareSettingsSection = "AutoShareSettings";
        #endregion AutoShareSettings

        #region Tunneling
        /// <summary>
        /// The Tunneling region holds this key but declares no section constant of its own.
        /// </summary>
        public const string ServerUrl = "ServerUrl";
        #endregion Tunneling

        #region Preferences
        /// <summary>
        /// This region is also named Preferences, but PreferencesSection and its keys WhatsThisURL
        /// and AuthType are declared in a second region further down.
        /// </summary>
        public const string UploadServerUrl = "UploadServerUrl";
        public const string LicenseServerUrl = "LicenseServerUrl";
        public const string GoogleStatusUrl = "GoogleStatusUrl";
        public const string EnableCheckUpdates = "EnableCheckUpdates";
        public const string EnableSendMetrics = "EnableSendMetrics";
        public const string RssFeedPollingInterval = "RssFeedPollingInterval";
        public const string WebClientTimeout = "WebClientTimeout";
        public const string ResumeThreshold = "ResumeThreshold";
        public const string EchoString = "EchoString";
        public const string PingTimeout = "PingTimeout";
        public const string UploadTimeout = "UploadTimeout";
        public const string DownloadTimeout = "DownloadTimeout";
        public const string DropExclusive = "DropExclusive";
        #endregion

        #region TutorialVideo
        public const string TutorialVideoSection = "TutorialVideo";
        /// <summary>
        /// The constant names add a Tutorial prefix that the key strings lack, so
        /// TutorialSelectSendUrl holds "SelectSendUrl".
        /// </summary>
        public const string TutorialSelectSendUrl = "SelectSendUrl";
        public const string TutorialDragDropUrl = "DragDropUrl";
        public const string TutorialCreateAliaseUrl = "CreateAliaseUrl";
        #endregion TutorialVideo

        /// <summary>
        /// Sits outside every region, with no section constant paired with it here.
        /// </summary>
        public const string LogPlanInformation = "LogPlanInformation";

        #region MetricUpdate
        public const string MetricUpdateSection = "MetricUpdate";
        public const string MetricUpdateURL = "MetricUpdateURL";
        #endregion MetricUpdate

        #region Preferences
        public const string PreferencesSection = "Preferences";
        public const string WhatsThisURL = "WhatsThisURL";
        public const string AuthType = "AuthType";
        #endregion Preferences

        #endregion Declarations
    }
}
