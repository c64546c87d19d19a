/*
 * Builds and removes provider instance configuration and the processing rules tied to it, working
 * from a Hashtable of values supplied by the caller. Each instance gets an uppercase GUID as its
 * ID and an XML settings file at InstanceDir + ID + \ID.xml. CreateInstance fills the caller's
 * Settings object and then copies its file over that path. The two subscribe methods write a fresh
 * Settings directly and return null on any exception. CreateInstance stores the ID in the
 * hashtable, where CreateRules and DeleteRules read it, so their rules match the instance only if
 * it ran first on the same hashtable.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using DrariFen.EvriMex;
using DrariFen.EvriMex.DataAccess;
using DrariFen.Utility;
using System.Runtime.InteropServices;
using System.IO;
using System.Configuration;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Security.Policy;
using System.Security.Permissions;

using Providers = DrariFen.EvriMex.Providers;

namespace DrariFen.BMU.Configuration
{
    /// <summary>
    /// All members are static and keep no state. Each call works only on its arguments, the
    /// instance directory and the files in it.
    /// </summary>
    [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust"),
    PermissionSet(SecurityAction.InheritanceDemand, Name = "FullTrust")]
    public class ConfigLogic
    {
        /// <summary>
        /// Ensures the hashtable holds an instance ID and returns it. A value already present is
        /// kept as it is, even if it is not a GUID. When the value is null, a new GUID is stored in
        /// uppercase, 8-4-4-4-12 hex digits. The caller's hashtable is changed in place, so every
        /// later read of provider_instance_id sees the same ID. A non-string value there makes the
        /// return cast throw.
        /// </summary>
        public static string AssignNewInstanceID(Hashtable ruleConfig)
        {
            if (ruleConfig["provider_instance_id"] == null)
            {
                ruleConfig["provider_instance_id"] = Guid.NewGuid().ToString().ToUpper(); 
            }

            return (string) ruleConfig["provider_instance_id"];
        }

        /// <summary>
        /// Makes new instance of the sync rules and assigns it a unique ID.
        /// </summary>
        public static string CreateInstance(Hashtable ruleConfig)
        {
            // Requires ruleConfig to hold a Settings under provider_instance_settings and a
            // RuleTask under task. A missing task fails at the unboxing cast, and a missing
            // settings object fails at its first SaveSettingStr. Nothing is caught here, so every
            // failure reaches the caller. An existing provider_instance_id is reused, so editing
            // an instance writes to the same directory and file.
            string instanceID = AssignNewInstanceID(ruleConfig);

            Settings providerInstanceSettings =
                (Settings)ruleConfig["provider_instance_settings"];

            // InstanceDir is joined without a separator, so it must end with one. The directory is
            // created when absent and kept when it already exists.
            string filePath = ConfigManager.Instance.InstanceDir + instanceID;
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }

            // newInstance opens the instance's own file at destFile, which still holds the earlier
            // saved values when an existing instance is edited. It is only read from here, because
            // that file is replaced by the copy at the end.
            string destFile = filePath + @"\" + instanceID + ".xml";
            Settings newInstance = new Settings(string.Empty, destFile);

            Providers.RuleTask task = (Providers.RuleTask)ruleConfig["task"];

            // Account settings cannot be edited after successful verification if both offsite and onsite settings are present
            if (task == Providers.RuleTask.EditOnsite || task == Providers.RuleTask.EditOffsite)
            {
                // For an edit, four Instance values are read from the stored file and saved into
                // the caller's settings, replacing whatever the caller passed for them. The
                // fallbacks given to GetSettingStr are False, False, 0 and empty. These reads must
                // come before the File.Copy below, because the copy overwrites the stored file.
                string enabled = newInstance.GetSettingStr("Instance", "BackupFromNAS", Boolean.FalseString);
                string enabled1 = newInstance.GetSettingStr("Instance", "ScheduledBackup", Boolean.FalseString);
                string enabled2 = newInstance.GetSettingStr("Instance", "PauseIndex", "0");
                string enabled3 = newInstance.GetSettingStr("Instance", "PauseUntilTime", string.Empty);
                providerInstanceSettings.SaveSettingStr("Instance", "BackupFromNAS", enabled);
                providerInstanceSettings.SaveSettingStr("Instance", "ScheduledBackup", enabled1);
                providerInstanceSettings.SaveSettingStr("Instance", "PauseIndex", enabled2);
                providerInstanceSettings.SaveSettingStr("Instance", "PauseUntilTime", enabled3);
            }
            else
            {
                // Any other task marks the instance as new. An edit leaves NewProvider as the
                // caller's settings already hold it.
                providerInstanceSettings.SaveSettingStr("Instance", "NewProvider", Boolean.TrueString);
            }

            // These Instance values are written whatever the task. Each string cast passes null to
            // SaveSettingStr for a missing key and throws for a non-string value. ID is the same
            // instance ID used for the directory and file name.
            providerInstanceSettings.SaveSettingStr("Instance",
                "User Name", (string)ruleConfig["provider_instance_name"]);
            providerInstanceSettings.SaveSettingStr("Instance",
                "Name", (string)ruleConfig["provider_name"]);
            providerInstanceSettings.SaveSettingStr("Instance",
                "ID", instanceID);
            providerInstanceSettings.SaveSettingStr("Instance",
                "Default", Boolean.TrueString);
            providerInstanceSettings.SaveSettingStr("Instance",
                "ProviderTypeID", (string)ruleConfig["provider_type"]);

            // Invite keys are copied only when present, so an edit without them keeps what the
            // caller's settings already hold. InviteSendACopy must be a boxed bool, and it is
            // saved as True or False.
            if (ruleConfig.Contains("InviteEmailList"))
                providerInstanceSettings.SaveSettingStr("ProviderSettings",
                    "InviteEmailList", (string)ruleConfig["InviteEmailList"]);
            if (ruleConfig.Contains("InviteSubject"))
                providerInstanceSettings.SaveSettingStr("ProviderSettings",
                    "InviteSubject", (string)ruleConfig["InviteSubject"]);
            if (ruleConfig.Contains("InviteMessage"))
                providerInstanceSettings.SaveSettingStr("ProviderSettings",
                    "InviteMessage", (string)ruleConfig["InviteMessage"]);
            if (ruleConfig.Contains("InviteSendACopy"))
                providerInstanceSettings.SaveSettingStr("ProviderSettings",
                    "InviteSendACopy", ((bool)ruleConfig["InviteSendACopy"]).ToString());

            // Only the presence of HasPlanCreateOnServer counts. Its value is never read, and
            // False is stored whenever the key exists.
            if (ruleConfig.Contains("HasPlanCreateOnServer"))
                providerInstanceSettings.SaveSettingStr("ProviderSettings",
                    "HasPlanCreateOnServer", Boolean.FalseString);

            // The instance ID is stored in ProviderSettings too, so both sections name the same
            // instance.
            providerInstanceSettings.SaveSettingStr("ProviderSettings", "InstanceID", instanceID);

            // The caller's settings file replaces the instance file, with overwrite on. The values
            // saved above therefore reach the instance only through that file. A failed copy
            // throws out of this method after the directory already exists.
            File.Copy(providerInstanceSettings.XMLFileName, destFile, true);

            return instanceID;
        }

        /// <summary>
        /// Copies each photo filter key present in ruleConfig into the PhotoFilter section under
        /// the same name. Keys that are absent leave the settings untouched. Every value must be a
        /// string. Any other type makes the cast throw, and keys copied before that point stay
        /// saved. Neither parameter is reassigned, so the caller's references do not change.
        /// </summary>
        public static void SavePhotoFilter(ref Hashtable ruleConfig, ref Settings instanceSettings)
        {
            if (ruleConfig.ContainsKey("PhotoTags"))
            {
                instanceSettings.SaveSettingStr("PhotoFilter", "PhotoTags", (string)ruleConfig["PhotoTags"]);
            }

            if (ruleConfig.ContainsKey("PhotoTagsEnable"))
            {
                instanceSettings.SaveSettingStr("PhotoFilter", "PhotoTagsEnable", (string)ruleConfig["PhotoTagsEnable"]);
            }

            if (ruleConfig.ContainsKey("PhotoStarRating"))
            {
                instanceSettings.SaveSettingStr("PhotoFilter", "PhotoStarRating", (string)ruleConfig["PhotoStarRating"]);
            }

            if (ruleConfig.ContainsKey("PhotoStarRatingEnable"))
            {
                instanceSettings.SaveSettingStr("PhotoFilter", "PhotoStarRatingEnable", (string)ruleConfig["PhotoStarRatingEnable"]);
            }

            if (ruleConfig.ContainsKey("PhotoCount"))
            {
                instanceSettings.SaveSettingStr("PhotoFilter", "PhotoCount", (string)ruleConfig["PhotoCount"]);
            }

            if (ruleConfig.ContainsKey("PhotoCountEnable"))
            {
                instanceSettings.SaveSettingStr("PhotoFilter", "PhotoCountEnable", (string)ruleConfig["PhotoCountEnable"]);
            }

            if (ruleConfig.ContainsKey("PhotoAge"))
            {
                instanceSettings.SaveSettingStr("PhotoFilter", "PhotoAge", (string)ruleConfig["PhotoAge"]);
            }

            if (ruleConfig.ContainsKey("PhotoAgeEnable"))
            {
                instanceSettings.SaveSettingStr("PhotoFilter", "PhotoAgeEnable", (string)ruleConfig["PhotoAgeEnable"]);
            }

            if (ruleConfig.ContainsKey("PhotoFileExtension"))
            {
                instanceSettings.SaveSettingStr("PhotoFilter", "PhotoFileExtension", (string)ruleConfig["PhotoFileExtension"]);
            }

            if (ruleConfig.ContainsKey("PhotoFileExtensionEnable"))
            {
                instanceSettings.SaveSettingStr("PhotoFilter", "PhotoFileExtensionEnable", (string)ruleConfig["PhotoFileExtensionEnable"]);
            }

            if (ruleConfig.ContainsKey("PhotoFilterLogic"))
            {
                instanceSettings.SaveSettingStr("PhotoFilter", "PhotoFilterLogic", (string)ruleConfig["PhotoFilterLogic"]);
            }

            if (ruleConfig.ContainsKey("PhotoFilterLogicEnable"))
            {
                instanceSettings.SaveSettingStr("PhotoFilter", "PhotoFilterLogicEnable", (string)ruleConfig["PhotoFilterLogicEnable"]);
            }

            if (ruleConfig.ContainsKey("PhotoDownloadCount"))
            {
                instanceSettings.SaveSettingStr("PhotoFilter", "PhotoDownloadCount", (string)ruleConfig["PhotoDownloadCount"]);
            }

            if (ruleConfig.ContainsKey("PhotoDownloadSize"))
            {
                instanceSettings.SaveSettingStr("PhotoFilter", "PhotoDownloadSize", (string)ruleConfig["PhotoDownloadSize"]);
            }
        }

        /// <summary>
        /// Works as SavePhotoFilter does, but for the VideoFilter section. It also carries
        /// VideoFileSize and VideoFileSizeEnable, which have no photo counterpart here.
        /// </summary>
        public static void SaveVideoFilter(ref Hashtable ruleConfig, ref Settings instanceSettings)
        {
            if (ruleConfig.ContainsKey("VideoTags"))
            {
                instanceSettings.SaveSettingStr("VideoFilter", "VideoTags", (string)ruleConfig["VideoTags"]);
            }

            if (ruleConfig.ContainsKey("VideoTagsEnable"))
            {
                instanceSettings.SaveSettingStr("VideoFilter", "VideoTagsEnable", (string)ruleConfig["VideoTagsEnable"]);
            }

            if (ruleConfig.ContainsKey("VideoStarRating"))
            {
                instanceSettings.SaveSettingStr("VideoFilter", "VideoStarRating", (string)ruleConfig["VideoStarRating"]);
            }

            if (ruleConfig.ContainsKey("VideoStarRatingEnable"))
            {
                instanceSettings.SaveSettingStr("VideoFilter", "VideoStarRatingEnable", (string)ruleConfig["VideoStarRatingEnable"]);
            }

            if (ruleConfig.ContainsKey("VideoCount"))
            {
                instanceSettings.SaveSettingStr("VideoFilter", "VideoCount", (string)ruleConfig["VideoCount"]);
            }

            if (ruleConfig.ContainsKey("VideoCountEnable"))
            {
                instanceSettings.SaveSettingStr("VideoFilter", "VideoCountEnable", (string)ruleConfig["VideoCountEnable"]);
            }

            if (ruleConfig.ContainsKey("VideoAge"))
            {
                instanceSettings.SaveSettingStr("VideoFilter", "VideoAge", (string)ruleConfig["VideoAge"]);
            }

            if (ruleConfig.ContainsKey("VideoAgeEnable"))
            {
                instanceSettings.SaveSettingStr("VideoFilter", "VideoAgeEnable", (string)ruleConfig["VideoAgeEnable"]);
            }

            if (ruleConfig.ContainsKey("VideoFileSize"))
            {
                instanceSettings.SaveSettingStr("VideoFilter", "VideoFileSize", (string)ruleConfig["VideoFileSize"]);
            }

            if (ruleConfig.ContainsKey("VideoFileSizeEnable"))
            {
                instanceSettings.SaveSettingStr("VideoFilter", "VideoFileSizeEnable", (string)ruleConfig["VideoFileSizeEnable"]);
            }

            if (ruleConfig.ContainsKey("VideoFileExtension"))
            {
                instanceSettings.SaveSettingStr("VideoFilter", "VideoFileExtension", (string)ruleConfig["VideoFileExtension"]);
            }

            if (ruleConfig.ContainsKey("VideoFileExtensionEnable"))
            {
                instanceSettings.SaveSettingStr("VideoFilter", "VideoFileExtensionEnable", (string)ruleConfig["VideoFileExtensionEnable"]);
            }

            if (ruleConfig.ContainsKey("VideoFilterLogic"))
            {
                instanceSettings.SaveSettingStr("VideoFilter", "VideoFilterLogic", (string)ruleConfig["VideoFilterLogic"]);
            }

            if (ruleConfig.ContainsKey("VideoFilterLogicEnable"))
            {
                instanceSettings.SaveSettingStr("VideoFilter", "VideoFilterLogicEnable", (string)ruleConfig["VideoFilterLogicEnable"]);
            }

            if (ruleConfig.ContainsKey("VideoDownloadCount"))
            {
                instanceSettings.SaveSettingStr("VideoFilter", "VideoDownloadCount", (string)ruleConfig["VideoDownloadCount"]);
            }

            if (ruleConfig.ContainsKey("VideoDownloadSize"))
            {
                instanceSettings.SaveSettingStr("VideoFilter", "VideoDownloadSize", (string)ruleConfig["VideoDownloadSize"]);
            }
        }

        /// <summary>
        /// Creates a subscription instance with a new ID. It never reads or writes
        /// provider_instance_id in ruleConfig, so the caller learns the ID only from the return
        /// value. Any exception is swallowed and null is returned, including a null ruleConfig at
        /// ContainsKey and a non-string filter value. A directory created before the failure is
        /// left in place.
        /// </summary>
        public static string CreateInstanceSubscribe1(Hashtable ruleConfig, string jobName, string url, string owner, string shareName, string download)
        {
            string instanceID = System.Guid.NewGuid().ToString().ToUpper();            

            try
            {
                Settings providerInstanceSettings;
                string filePath, destFile;

                filePath = ConfigManager.Instance.InstanceDir + instanceID.ToString().ToUpper();
                if (!Directory.Exists(filePath))
                {
                    Directory.CreateDirectory(filePath);
                }

                destFile = filePath + @"\" + instanceID.ToString().ToUpper() + ".xml";
                // There is no copy step as in CreateInstance: the values go straight into a
                // Settings opened on destFile, with the job name as its first argument.
                providerInstanceSettings = new Settings(jobName, destFile);

                // The download folder and the share ID, name and owner come straight from the
                // arguments. Subscription is enabled, auto sharing is set to None and SendConfig
                // is off.
                providerInstanceSettings.SaveSettingStr("ProviderSettings", "DownloadFolder", download);

                providerInstanceSettings.SaveSettingStr("ProviderSettings", "ShareId", url);
                providerInstanceSettings.SaveSettingStr("ProviderSettings", "ShareName", shareName);
                providerInstanceSettings.SaveSettingStr("ProviderSettings", "ShareOwner", owner);
                providerInstanceSettings.SaveSettingStr("ProviderSettings", "EnableSubscribe", Boolean.TrueString);
                providerInstanceSettings.SaveSettingStr("ProviderSettings", "AutoShareTask", AutoShareTask.None.ToString());
                providerInstanceSettings.SaveSettingStr("ProviderSettings", "usermachine", jobName);
                providerInstanceSettings.SaveSettingStr("ProviderSettings", "SendConfig", Boolean.FalseString);
                // The current user's app data folder and account name are recorded as they are at
                // creation time.
                providerInstanceSettings.SaveSettingStr("ProviderSettings", "UserApplicationData", SpecialPaths.GetAppDataFolder());
                providerInstanceSettings.SaveSettingStr("ProviderSettings", "EnvUserName", System.Environment.UserName);
                providerInstanceSettings.SaveSettingStr("ProviderSettings", "InstanceID", instanceID.ToString().ToUpper());

                /// Apply filter option on Auto download.
                if(ruleConfig.ContainsKey("ShareNewsTopic"))
                {
                    providerInstanceSettings.SaveSettingStr("ProviderSettings", "ShareNewsTopic", (string)ruleConfig["ShareNewsTopic"]);
                 }
                // Filter values come only from keys present in ruleConfig. Unlike
                // CreateInstanceSubscribe, no filter setting gets a default here.
                SavePhotoFilter(ref ruleConfig, ref providerInstanceSettings);
                SaveVideoFilter(ref ruleConfig, ref providerInstanceSettings);

                providerInstanceSettings.SaveSettingStr("Instance", "User Name", jobName);
                // The provider name and type ID are the same fixed values for every subscription
                // instance. The instance starts flagged as new and needing verification, with an
                // empty last update time.
                providerInstanceSettings.SaveSettingStr("Instance", "Name", "Gartelix.GoogleDocsProvider");
                providerInstanceSettings.SaveSettingStr("Instance", "ID", instanceID.ToString().ToUpper());
                providerInstanceSettings.SaveSettingStr("Instance", "Default", Boolean.TrueString);
                providerInstanceSettings.SaveSettingStr("Instance", "ProviderTypeID", "4ED43320-C40A-4f17-B649-33A19E0BB53B");
                providerInstanceSettings.SaveSettingStr("Instance", "NeedsVerification", Boolean.TrueString);
                providerInstanceSettings.SaveSettingStr("Instance", "LastUpdateTime", string.Empty);
                providerInstanceSettings.SaveSettingStr("Instance", "NewProvider", Boolean.TrueString);
                // The auto download option is always All here, whereas CreateInstanceSubscribe
                // takes it from the photo filter info.
                providerInstanceSettings.SaveSettingStr("Filter", "ConfigAutoDownloadOption", AutoDownloadFilterOptions.All.ToString());
            }
            catch (Exception)
            {
                // A null return is the only failure signal. The exception itself is not logged.
                instanceID = null;
            }

            return instanceID;
        }

        /// <summary>
        /// Builds the same layout as CreateInstanceSubscribe1 and adds the share's RSS feed URL.
        /// Every photo and video filter value comes from filterInfo instead of a hashtable. A null
        /// filterInfo, or a null Photo or Video in it, throws inside the try. The method then
        /// returns null, and the new directory stays.
        /// </summary>
        public static string CreateInstanceSubscribe(string jobName, string url, string rssFeedUrl, string owner, string shareName, string download, 
                                                     AutoDownloadFileFilterInfo filterInfo)
        {
            string instanceID = System.Guid.NewGuid().ToString().ToUpper();

            try
            {
                Settings providerInstanceSettings;
                string filePath, destFile;

                filePath = ConfigManager.Instance.InstanceDir + instanceID.ToString().ToUpper();
                if (!Directory.Exists(filePath))
                {
                    Directory.CreateDirectory(filePath);
                }

                destFile = filePath + @"\" + instanceID.ToString().ToUpper() + ".xml";
                providerInstanceSettings = new Settings(jobName, destFile);

                // The share and user values below match CreateInstanceSubscribe1 one for one,
                // apart from the extra ShareRssFeedURL.
                providerInstanceSettings.SaveSettingStr("ProviderSettings", "DownloadFolder", download);

                providerInstanceSettings.SaveSettingStr("ProviderSettings", "ShareId", url);
                providerInstanceSettings.SaveSettingStr("ProviderSettings", "ShareRssFeedURL", rssFeedUrl);
                providerInstanceSettings.SaveSettingStr("ProviderSettings", "ShareName", shareName);
                providerInstanceSettings.SaveSettingStr("ProviderSettings", "ShareOwner", owner);
                providerInstanceSettings.SaveSettingStr("ProviderSettings", "EnableSubscribe", Boolean.TrueString);
                providerInstanceSettings.SaveSettingStr("ProviderSettings", "AutoShareTask", AutoShareTask.None.ToString());
                providerInstanceSettings.SaveSettingStr("ProviderSettings", "usermachine", jobName);
                providerInstanceSettings.SaveSettingStr("ProviderSettings", "SendConfig", Boolean.FalseString);
                providerInstanceSettings.SaveSettingStr("ProviderSettings", "UserApplicationData", SpecialPaths.GetAppDataFolder());
                providerInstanceSettings.SaveSettingStr("ProviderSettings", "EnvUserName", System.Environment.UserName);
                providerInstanceSettings.SaveSettingStr("ProviderSettings", "InstanceID", instanceID.ToString().ToUpper());

                providerInstanceSettings.SaveSettingStr("Instance", "User Name", jobName);
                providerInstanceSettings.SaveSettingStr("Instance", "Name", "Gartelix.GoogleDocsProvider");
                providerInstanceSettings.SaveSettingStr("Instance", "ID", instanceID.ToString().ToUpper());
                providerInstanceSettings.SaveSettingStr("Instance", "Default", Boolean.TrueString);
                providerInstanceSettings.SaveSettingStr("Instance", "ProviderTypeID", "4ED43320-C40A-4f17-B649-33A19E0BB53B");
                providerInstanceSettings.SaveSettingStr("Instance", "NeedsVerification", Boolean.TrueString);
                providerInstanceSettings.SaveSettingStr("Instance", "LastUpdateTime", string.Empty);
                providerInstanceSettings.SaveSettingStr("Instance", "NewProvider", Boolean.TrueString);
                // The single auto download option stored for the instance is taken from the photo
                // filter info. No option from the video info is stored.
                providerInstanceSettings.SaveSettingStr("Filter", "ConfigAutoDownloadOption", filterInfo.Photo.FilterOption.ToString());

                // Both filter sections get fixed parts: filter logic enabled and set to OR, and
                // the extension filter enabled with the category name Photo or Video. Only the
                // enable flags, tags, rating, size and size type vary with filterInfo.
                providerInstanceSettings.SaveSettingStr("PhotoFilter", "PhotoFilterLogicEnable", true.ToString());
                providerInstanceSettings.SaveSettingStr("PhotoFilter", "PhotoFilterLogic", "OR");
                providerInstanceSettings.SaveSettingStr("PhotoFilter", "PhotoTagsEnable", filterInfo.Photo.TagsEnabled.ToString());
                providerInstanceSettings.SaveSettingStr("PhotoFilter", "PhotoStarRatingEnable", filterInfo.Photo.RatingEnabled.ToString());
                providerInstanceSettings.SaveSettingStr("PhotoFilter", "PhotoFileSizeEnable", filterInfo.Photo.SizeEnabled.ToString());
                providerInstanceSettings.SaveSettingStr("PhotoFilter", "PhotoFileExtension", "Photo");
                providerInstanceSettings.SaveSettingStr("PhotoFilter", "PhotoFileExtensionEnable", true.ToString());

                // Tags, rating and size strings are stored as given, and a null one goes straight
                // to SaveSettingStr.
                providerInstanceSettings.SaveSettingStr("PhotoFilter", "PhotoTags", filterInfo.Photo.Tags);
                providerInstanceSettings.SaveSettingStr("PhotoFilter", "PhotoStarRating", filterInfo.Photo.Rating);
                providerInstanceSettings.SaveSettingStr("PhotoFilter", "PhotoDownloadSize", filterInfo.Photo.Filesize);
                providerInstanceSettings.SaveSettingStr("PhotoFilter", "PhotoDownloadSize", filterInfo.Photo.Filesize);
                providerInstanceSettings.SaveSettingStr("PhotoFilter", "PhotoFileSizeType", filterInfo.Photo.FileSizeOptions.ToString());

                providerInstanceSettings.SaveSettingStr("VideoFilter", "VideoFilterLogicEnable", true.ToString());
                providerInstanceSettings.SaveSettingStr("VideoFilter", "VideoFilterLogic", "OR");
                providerInstanceSettings.SaveSettingStr("VideoFilter", "VideoTagsEnable", filterInfo.Video.TagsEnabled.ToString());
                providerInstanceSettings.SaveSettingStr("VideoFilter", "VideoStarRatingEnable", filterInfo.Video.RatingEnabled.ToString());
                providerInstanceSettings.SaveSettingStr("VideoFilter", "VideoFileSizeEnable", filterInfo.Video.SizeEnabled.ToString());
                providerInstanceSettings.SaveSettingStr("VideoFilter", "VideoFileExtension", "Video");
                providerInstanceSettings.SaveSettingStr("VideoFilter", "VideoFileExtensionEnable", true.ToString());

                // The video values mirror the photo ones above, read from filterInfo.Video.
                providerInstanceSettings.SaveSettingStr("VideoFilter", "VideoTags", filterInfo.Video.Tags);
                providerInstanceSettings.SaveSettingStr("VideoFilter", "VideoStarRating", filterInfo.Video.Rating);
                providerInstanceSettings.SaveSettingStr("VideoFilter", "VideoDownloadSize", filterInfo.Video.Filesize);
                providerInstanceSettings.SaveSettingStr("VideoFilter", "VideoDownloadSize", filterInfo.Video.Filesize);
                providerInstanceSettings.SaveSettingStr("VideoFilter", "VideoFileSizeType", filterInfo.Video.FileSizeOptions.ToString());
            }
            catch (Exception)
            {
                instanceID = null;
            }

            return instanceID;
        }
        /// <summary>
        /// Create Auto download rules
        /// </summary>
        /// <param name="ruleConfig"></param>
        /// <returns>
        /// Returns auto download rules
        /// </returns>
        public static ProcessingRules CreateRules(Hashtable ruleConfig)
        {
            // Rules are added to the set already stored under rules when one is present. Calling
            // this twice on one hashtable therefore adds each rule again, with a new GUID.
            // Otherwise a fresh set is made, and it is not put back into the hashtable.
            ProcessingRules rules = ruleConfig.ContainsKey("rules") ?
                (ProcessingRules)ruleConfig["rules"] : new ProcessingRules();

            // Every rule is tied to this instance ID, which must parse as a GUID. A value that
            // does not parse throws FormatException at the first matching key, and the catch below
            // takes it.
            string instanceID = ruleConfig.ContainsKey("provider_instance_id") ?
                    (string)ruleConfig["provider_instance_id"] : Guid.Empty.ToString();

            try
            {
                // Keys are matched by prefix only: folder_ keys hold a path, app_ keys hold an
                // application ID, and all other keys, such as task or provider_name, are skipped.
                // Hashtable order is not defined, so the order of the added rules follows no fixed
                // pattern. A non-string key throws at the loop's cast and is caught below.
                foreach (string flag in ruleConfig.Keys)
                {
                    if (flag.StartsWith("folder_"))
                    {
                        StringBuilder desc = new StringBuilder();
                        // The description is Everything followed by the path's friendly name.
                        desc.AppendFormat(@"Everything {0}", SpecialPaths.GetFriendlyName((string)ruleConfig[flag]));
                        // Both branches take the rule type from the RuleType app setting, which is
                        // null if the config file lacks it. Each rule gets a new GUID and is
                        // marked Include. A folder rule covers the given path with all five
                        // boolean arguments true and an empty final argument.
                        ProcessingRulesHelper.AddRuleWithFilters(
                            rules, Guid.NewGuid(), true, false, ConfigurationManager.AppSettings["RuleType"],
                                desc.ToString(), @"Include", new System.Guid(instanceID), new PathSpec(
                                                (string)ruleConfig[flag], true, true, true, true, true, string.Empty));
                    }
                    else if (flag.StartsWith("app_"))
                    {
                        string id = (string)ruleConfig[flag];
                        KnownApplications.ApplicationRow app;
                        string desc;

                        StringBuilder expr = new StringBuilder();
                        // For an ID value abc, the filter is ID333 = 'abc' in uppercase, that is
                        // ID333 = 'ABC'. The value goes into the expression unchanged apart from
                        // case.
                        expr.AppendFormat(@"ID333 = '{0}'", id.ToUpper());

                        // When no application row matches, the [0] index throws and the catch
                        // below ends the loop. Rules added before that stay in the returned set,
                        // and keys not yet visited get no rule.
                        app = (KnownApplications.ApplicationRow)KnownApplicationsHelper.Instance.KnownApplications.Application.Select(
                            expr.ToString())[0];

                        expr = new StringBuilder();
                        // The description joins the vendor and the name, so vendor V and name N
                        // give V N files.
                        expr.AppendFormat(@"{0} {1} files",
                            app.Vendor, app.Name);
                        desc = expr.ToString();

                        // The application rule uses the [Any] path with five true flags and
                        // carries the application's GUID. That GUID must parse, or the loop stops
                        // as described above.
                        ProcessingRulesHelper.AddRuleWithApplicationID(
                            rules, Guid.NewGuid(), true, false, ConfigurationManager.AppSettings["RuleType"],
                                desc, @"Include", new System.Guid(instanceID),
                                new PathSpec(@"[Any]", true, true, true, true, true),
                                new Guid(id));
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, and the set is returned with whatever rules were added
                // before the failure.
                DBG.ERROR(ex.ToString());
            }

            return rules;
        }

        /// <summary>
        /// Reads the rule set and the instance ID from the hashtable, then calls the overload
        /// below. With no set stored under rules, it logs and returns without changing anything.
        /// </summary>
        public static void DeleteRules(Hashtable ruleConfig)
        {
            ProcessingRules rules = ruleConfig.ContainsKey("rules") ?
                (ProcessingRules)ruleConfig["rules"] : null;

            if (rules == null)
            {
                DBG.INFO("No processing rules in hashtable");
                return;
            }

            // The instance ID falls back the same way it does in CreateRules, so both methods
            // agree on the ID used.
            string instanceID = ruleConfig.ContainsKey("provider_instance_id") ?
                (string)ruleConfig["provider_instance_id"] : Guid.Empty.ToString();

            DeleteRules(rules, instanceID);
        }

        /// <summary>
        /// Removes every rule whose ProviderID equals instanceID. An ID that has no rules removes
        /// nothing, but AcceptChanges still runs.
        /// </summary>
        public static void DeleteRules(ProcessingRules rules, string instanceID)
        {
            DataRow[] toRemoveRows = rules.ProcessingRule.Select(
                @"ProviderID = '" + instanceID + "'"
                );

            // Select returned an array snapshot, so deleting rows inside the loop does not disturb
            // the enumeration.
            foreach (DataRow dr in toRemoveRows)
            {
                ProcessingRules.ProcessingRuleRow pr = (ProcessingRules.ProcessingRuleRow)(dr);
                pr.Delete();
            }

            // AcceptChanges commits the deletions, so the rows leave the table for good. It also
            // commits any other pending changes in the set, and those can no longer be rejected
            // afterwards.
            rules.AcceptChanges();
        }
    }
}
