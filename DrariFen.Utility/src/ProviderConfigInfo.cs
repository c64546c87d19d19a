/*
 * Builds human-readable text summaries of provider job settings and holds the key and section
 * names used for those settings. The path constructor collects every .xml file under a folder.
 * GetPreviousConfigInfo turns each of those files into a record, and GetCurrentConfigInfo formats
 * the settings object stored in a rule hashtable. Both go through GetInstanceInfo, which reads one
 * section's name-value table, drops fields that IsBlackList matches and relabels two field names.
 * Count and GetPreviousConfigInfo read mInstanceFiles, which only the path constructor sets.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;

namespace DrariFen.Utility
{
    /// <summary>
    /// Provides the provider config info
    /// </summary>
    public class ProviderConfigInfo
    {
        /// <summary>
        /// Section names passed to GetInstanceInfo. Only the Instance and ProviderSettings sections
        /// are read by the methods in this class.
        /// </summary>
        public const string SettingsInstanceSection = "Instance";
        public const string SettingsProviderSection = "ProviderSettings";
        //Share filter section
        public const string SettingsFilterSection = "Filter";
        //Photo filter section
        public const string SettingsPhotoFilterSection = "PhotoFilter";
        //Video filter section
        public const string SettingsVideoFilterSection = "VideoFilter";

        public const string SettingsFoldersSection = "RuleFolders";
        /// <summary>
        /// Key names for individual settings. ConfigEnvUserName, ConfigSecurePassword and
        /// ConfigInstanceID also appear in IsBlackList, so fields with these names never show in
        /// the summaries.
        /// </summary>
        public const string ConfigDestination = "dest";
        public const string ConfigUNCPath = "UNCPath";
        public const string ConfigUserMachine = "usermachine";
        public const string ConfigSecure = "secure";
        public const string ConfigRevisionsEnabled = "revisions_enabled";
        public const string ConfigRevisions = "revisions";
        public const string ConfigSecureDataTransfer = "secureDataTransfer";
        public const string ConfigUseProxyFileStore = "proxy_filecopy";
        public const string ConfigUserApplicationData = "UserApplicationData";
        public const string ConfigEnvUserName = "EnvUserName";
        public const string ConfigSecurePassword = "encryption_password";
        public const string ConfigSendConfig = "SendConfig";
        public const string ConfigInstanceID = "InstanceID";
        public const string ConfigUseFTPS = "useFTPS";
        
        public const string ConfigHost = "host";
        public const string ConfigPort = "port";
        public const string ConfigDir = "dir";
        /// <summary>
        /// ConfigPassword and ConfigUserToken are in IsBlackList, so their values are left out of
        /// every summary.
        /// </summary>
        public const string ConfigUserName = "user";
        public const string ConfigPassword = "password";
        public const string ConfigEmailAddress = "UserEmail";
        public const string ConfigDomain = "domain";
        public const string ConfigUserToken = "usertoken";
        public const string ConfigLeftDriveType = "LeftDriveType";
        public const string ConfigRightDriveType = "RightDriveType";
        public const string ConfigShareId = "ShareId";
        public const string ConfigShareUserName = "ShareUserName";
        public const string ConfigDownloadFolder = "DownloadFolder";
        public const string ConfigEnableSubscribe = "EnableSubscribe";
        public const string ConfigShareName = "ShareName";
        public const string ConfigShareOwner = "ShareOwner";
        public const string ConfigPhotoPlayerTheme = "PhotoPlayerTheme";

        public const string ConfigUploadPartner = "UploadPartner";
        public const string ConfigUploadToGartelix = "Gartelix";
        public const string ConfigUploadToFaceBook = "FaceBook";
        public const string ConfigUploadToYahoo = "Yahoo";

        public const string ConfigAutoShareTask = "AutoShareTask";
        public const string ConfigAutoShareType = "AutoShareType";
        public const string ConfigAutoShareTypePublish = "Publish";
        public const string ConfigAutoShareTypeSubscribe = "Subscribe";

        public const string ListShareNames = "ListShareNames";
        public const string GetShareNamesListDelegate = "GetShareNamesListDelegate";
        public const string ListCreatedShareNames = "ListCreatedShareNames";

        public const string InviteEmailList = "InviteEmailList";
        public const string InviteSubject = "InviteSubject";
        public const string InviteMessage = "InviteMessage";
        public const string InviteSendMeACopy = "InviteSendACopy";

        public const string HasPlanCreateOnServer = "HasPlanCreateOnServer";

        public const string PhotoResize = "PhotoResize";
        public const string VideoResize = "VideoResize";

        public const string PrivateShare = "PrivateShare";
        public const string EnableCommunityAccess = "EnableCommunityAccess";
        public const string ShareDescription = "ShareDescription";
        public const string ShareNewsTopic = "ShareNewsTopic";
        public const string IsReattachedPlan = "IsReattachedPlan";
        public const string ShareRssFeedURL = "ShareRssFeedURL";
        
        //Facebook
        public const string FaceBookLocation = "FaceBookLocation";
        public const string FaceBookDescription = "FaceBookDescription";
        public const string FaceBookAlbumId = "FaceBookAlbumId";

        /* AUTO-DOWNLOAD */
        public const string ConfigAutoDownloadOption = "ConfigAutoDownloadOption";
        
        //TAGS
         public const string ConfigTags = "Tags";
         public const string ConfigTagsEnable = "TagsEnable";
         //Rating
         public const string ConfigStarRating = "StarRating";
         public const string ConfigStarRatingEnable = "StarRatingEnable";
         //size
         public const string ConfigFileSize = "FileSize";
         public const string ConfigFileSizeType = "FileSizeType";
         public const string ConfigFileSizeEnable = "FileSizeEnable";
         //extension
         public const string ConfigFileExtension = "FileExtension";
         public const string ConfigFileExtensionEnable = "FileExtensionEnable";
        //Filter Logic
         public const string ConfigFilterLogic = "FilterLogic";
         public const string ConfigFilterLogicEnable = "FilterLogicEnable";
         /// <summary>
         /// The photo and video logic constants below reuse these same "OR" and "AND" strings.
         /// </summary>
         public const string ConfigFilterOrLogic = "OR";
         public const string ConfigFilterAndLogic = "AND";

         /* Photo */
         //TAGS
         public const string ConfigPhotoTags = "PhotoTags";
         public const string ConfigPhotoTagsEnable = "PhotoTagsEnable";
         //Rating
         public const string ConfigPhotoStarRating = "PhotoStarRating";
         public const string ConfigPhotoStarRatingEnable = "PhotoStarRatingEnable";
         //Filter Logic
         public const string ConfigPhotoFilterAndLogic = "AND";
         public const string ConfigPhotoFilterOrLogic = "OR";
         public const string ConfigPhotoFilterLogic = "PhotoFilterLogic";
         public const string ConfigPhotoFilterLogicEnable = "PhotoFilterLogicEnable";
         //extension
         public const string ConfigFileExtensionPhoto = "Photo";
         public const string ConfigPhotoFileExtension = "PhotoFileExtension";
         public const string ConfigPhotoFileExtensionEnable = "PhotoFileExtensionEnable";
         //count
         public const string ConfigPhotoCount = "PhotoCount";
         public const string ConfigPhotoCountEnable = "PhotoCountEnable";
         //age
         public const string ConfigPhotoAge = "PhotoAge";
         public const string ConfigPhotoAgeEnable = "PhotoAgeEnable";
         //download options
         public const string ConfigPhotoDownload = "PhotoDownload";
         public const string ConfigPhotoDownloadCount = "PhotoDownloadCount";
         public const string ConfigPhotoDownloadSize = "PhotoDownloadSize";
         //size
         public const string ConfigPhotoFileSizeEnable = "PhotoFileSizeEnable";
         public const string ConfigPhotoFileSizeType = "PhotoFileSizeType";

         /* Video */
         //TAGS
         public const string ConfigVideoTags = "VideoTags";
         public const string ConfigVideoTagsEnable = "VideoTagsEnable";
         //Rating
         public const string ConfigVideoStarRating = "VideoStarRating";
         public const string ConfigVideoStarRatingEnable = "VideoStarRatingEnable";
         //Filter Logic
         public const string ConfigVideoFilterAndLogic = "AND";
         public const string ConfigVideoFilterOrLogic = "OR";
         public const string ConfigVideoFilterLogic = "VideoFilterLogic";
         public const string ConfigVideoFilterLogicEnable = "VideoFilterLogicEnable";
         //extension
         public const string ConfigFileExtensionVideo = "Video";
         public const string ConfigVideoFileExtension = "VideoFileExtension";
         public const string ConfigVideoFileExtensionEnable = "VideoFileExtensionEnable";
         //size
         public const string ConfigVideoFileSize = "VideoFileSize";
         public const string ConfigVideoFileSizeEnable = "VideoFileSizeEnable";
         //count
         public const string ConfigVideoCount = "VideoCount";
         public const string ConfigVideoCountEnable = "VideoCountEnable";
         //age
         public const string ConfigVideoAge = "VideoAge";
         public const string ConfigVideoAgeEnable = "VideoAgeEnable";
         //download options
         public const string ConfigVideoDownload = "VideoDownload";
         public const string ConfigVideoDownloadCount = "VideoDownloadCount";
         public const string ConfigVideoDownloadSize = "VideoDownloadSize";
         public const string ConfigVideoFileSizeType = "VideoFileSizeType";

        /// <summary>
        /// ConfigInstanceName contains a space. GetInstanceInfo prints a field named exactly "User
        /// Name" as "Job" and one named "Name" as "Provider Type". ConfigDefault and
        /// ConfigNeedsVerification are blacklisted.
        /// </summary>
        public const string ConfigInstanceName = "User Name";
        public const string ConfigProviderName = "Name";
        public const string ConfigID = "ID";
        public const string ConfigDefault = "Default";
        public const string ConfigProviderTypeID = "ProviderTypeID";
        public const string ConfigNeedsVerification = "NeedsVerification";
        public const string ConfigNewProvider = "NewProvider";
        public const string ConfigLastUpdateTime = "LastUpdateTime";
        public const string ConfigLastScanTime = "LastScanTime";
        public const string ConfigBackupFromNAS = "BackupFromNAS";
        public const string ConfigSchedule = "ScheduledBackup";
        public const string ConfigPauseIndex = "PauseIndex";
        public const string ConfigPauseUntilTime = "PauseUntilTime";
        public const string ConfigBackupTags = "BackupTags";
        /// <summary>
        /// These hold the same strings as PhotoResize and VideoResize above, so either pair of
        /// names addresses the same key.
        /// </summary>
        public const string ConfigPhotoResize = "PhotoResize";
        public const string ConfigVideoResize = "VideoResize";
        
        public const string GOOGLE_DOCS_PROVIDER_ID = "4ED43320-C40A-4f17-B649-33A19E0BB53B";
        public const string GOOGLE_DOCS_PROVIDER = "Gartelix.GoogleDocsProvider";
		
        /// <summary>
        /// GetInstanceInfo ends every line with the same CRLF, so appending this once more leaves a
        /// blank line between records.
        /// </summary>
        private string SEPARATE_LINE = "\r\n";
        /// <summary>
        /// Full paths of the .xml files found under the folder given to the path constructor. The
        /// default constructor leaves this null.
        /// </summary>
        private string[] mInstanceFiles;

        /// <summary>
        /// Default constructor
        /// </summary>
        public ProviderConfigInfo()
        {
        }

        /// <summary>
        /// Constructor with parameter
        /// Get all xml files in the output folder
        /// </summary>
        /// <param name="instancesPath">User profile data folder path</param>
        public ProviderConfigInfo(string instancesPath)
        {
            // AllDirectories makes the search recurse into subfolders. On Windows a three-letter
            // extension pattern such as "*.xml" can also match longer extensions that begin with
            // xml.
            mInstanceFiles = Directory.GetFiles(instancesPath, "*.xml", SearchOption.AllDirectories);
        }

        /// <summary>
        /// The size of output files
        /// </summary>
        /// <returns></returns>
        public int Count() 
        {
            // Counts every matched file, including files that GetPreviousConfigInfo later skips
            // because a section is missing.
            return mInstanceFiles.Length;
        } 

        /// <summary>
        /// Read the config settings described in Hashtable ruleConfig
        /// Must Parse following:
        /// 1. ruleConfig[“provider_instance_name”] - Instance name
        /// 2. ruleConfig[“provider_name”] - Provider Type
        /// 3. ruleConfig[“provider_instance_settings”] - 
        ///     Settings object contains other settings.
        ///     Only retrieve the value if it is in “Instance” and “ProviderSettings” section
        /// </summary>
        /// <param name="ruleConfig">Current list of config settings</param>
        /// <returns>Human-readable string of current config settings</returns>
        public string GetCurrentConfigInfo(Hashtable ruleConfig)
        {
            // A missing key gives null from the Hashtable, and the cast passes that null through.
            // An entry of another type makes the cast throw InvalidCastException.
            Settings ruleSettings = (Settings)ruleConfig["provider_instance_settings"];
            StringBuilder sb = new StringBuilder();            
            // Both sections are read before anything is written, and the instance part always
            // comes first in the result.
            string instanceInfo = GetInstanceInfo(ruleSettings, SettingsInstanceSection);
            string providerInfo = GetInstanceInfo(ruleSettings, SettingsProviderSection);

            // An empty string counts as found here, for example when the section exists but every
            // field is blacklisted. In that case the fallback lines below are not written.
            if (instanceInfo != null)
            {
                sb.Append(instanceInfo);
            }
            else
            {
                // The fallback writes a blank line, then the same two labels GetInstanceInfo
                // produces, filled from the hashtable. For example, provider_instance_name
                // "Nightly" gives "Job: Nightly". A missing key leaves the text after the label
                // empty.
                sb.Append("\r\n");
                sb.AppendFormat("Job: {0}\r\n", (string)ruleConfig["provider_instance_name"]);
                sb.AppendFormat("Provider Type: {0}\r\n", (string)ruleConfig["provider_name"]);
            }
            // The provider section has no fallback and is left out when GetInstanceInfo returns
            // null.
            if (providerInfo != null)
            {
                sb.Append(providerInfo);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Read the config values stored in the output folder
        /// Must Parse following:
        /// 1. Instance - Instance name
        /// 2. Instance - Provider Type
        /// 3.Retrieve all data from “Instance” and “ProviderSettings” section.
        /// All provider output files need to be read.
        /// For each file, the pair of “Instance” and “ProviderSettings” data make one record.
        /// Combine all records for return. 
        /// </summary>
        /// <returns>Human-readable string of previous config settings</returns>
        public string GetPreviousConfigInfo()
        {
            StringBuilder sb = new StringBuilder();

            // This reads mInstanceFiles, so the path constructor must have been used. With no
            // files found, the method prints a message and returns an empty string.
            if (mInstanceFiles.Length > 0)
            {
                // One separator goes before the first record, and each appended record adds
                // another after itself.
                sb.Append(SEPARATE_LINE);
                foreach (string xmlfile in mInstanceFiles)
                {
                    // Each file is loaded into a new Settings object, so the files are read
                    // independently of one another.
                    Settings instanceSetting = new Settings("Controller", xmlfile);                    
                    string instanceInfo = GetInstanceInfo(instanceSetting, SettingsInstanceSection);
                    string providerInfo = GetInstanceInfo(instanceSetting, SettingsProviderSection);

                    // Unlike GetCurrentConfigInfo, a file is skipped whole, with no fallback text,
                    // unless both sections return non-null.
                    if (instanceInfo != null && providerInfo != null)
                    {
                        sb.Append(instanceInfo);
                        sb.Append(providerInfo);
                        sb.Append(SEPARATE_LINE);
                    }
                }
            }
            else
            {
                Console.WriteLine("No provider instances found");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Get the readable format of the settings for the given section
        /// </summary>
        /// <param name="s">provider instance setting</param>
        /// <param name="section">instance section or provider section</param>
        /// <returns></returns>
        private string GetInstanceInfo(Settings s, string section)
        {
            // Each row pairs a field name in column 0 with its value in column 1.
            string[,] nameValuePairs = s.GetSettingAll(section);
            StringBuilder sb = new StringBuilder();
            // A null table means the section gave nothing, and the method returns null. A table
            // with rows that are all blacklisted returns an empty string instead.
            if (nameValuePairs != null)
            {
                // GetLength(0) is the number of rows, that is, the number of name-value pairs.
                for (int i = 0; i < nameValuePairs.GetLength(0); i++)
                {
                    //Exclude blacklist fields
                    if (IsBlackList(nameValuePairs[i, 0]))
                        continue;

                    string fieldName = nameValuePairs[i, 0];
                    // The switch matches exact, case-sensitive names, while IsBlackList ignores
                    // case. So "user name" is printed as is, not relabeled as "Job".
                    switch (fieldName)
                    {
                        case ConfigInstanceName:
                            fieldName = "Job";
                            break;
                        case ConfigProviderName:
                            fieldName = "Provider Type";
                            break;
                        default:
                            break;
                    }
                    // For example, the row {"User Name", "Backup1"} prints "Job: Backup1" followed
                    // by CRLF, and {"port", "21"} prints "port: 21".
                    sb.AppendFormat("{0}: {1}\r\n", fieldName, nameValuePairs[i, 1]);
                }
                return sb.ToString();
            } 
            return null;
        }

        /// <summary>
        /// black list for human-readable format, don't display the field
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private static bool IsBlackList(string str)
        {
            // Fields with these names are left out of the summaries. The literal "UserMachine"
            // matches ConfigUserMachine's value "usermachine" because the comparison below ignores
            // case.
            string[] blackList = {ConfigPassword, "ProxyFileCopy", "UserLocalApplicationData", 
                                  ConfigEnvUserName, ConfigDefault, ConfigNeedsVerification, 
                                  ConfigInstanceID, "UserMachine", ConfigSecurePassword, ConfigUserToken};
            bool isMatched = false;
            foreach(string item in blackList)
            {
                // The compare is whole-string, case-insensitive and culture-invariant, so
                // "PASSWORD" matches ConfigPassword. A null field name equals no entry and gives
                // false.
                if (string.Compare(item, str, true,System.Globalization.CultureInfo.InvariantCulture) == 0)
                {
                    // The loop keeps running after a match, which does not change the result.
                    isMatched = true;
                }
            }
            return isMatched;
        }
    }
}
