/*
 * Gives the program one shared object for its configuration, drawn from two places: XML settings
 * files read through Settings objects, and registry values under a base key whose name comes from
 * an app setting. The constructor reads the install paths from the machine hive and loads four
 * settings files into fields. The GetSetting, SaveSetting and DeleteKey methods pick one of those
 * fields by the ConfigFile value. Per-user secrets are encrypted and stored under a current-user
 * subkey named after PrimaryEmail, while product and upgrade keys go to a matching subkey under
 * the .DEFAULT user hive, which CheckAndCreateLicenseKeyPath creates on demand. Most registry
 * accessors swallow or log exceptions and fall back to empty or default values, and PrimaryEmail
 * must be known before any per-user value can be read or written.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Configuration;
using Microsoft.Win32;

namespace DrariFen.Utility
{
    /// <summary>
    /// Link demand: any caller that binds to this class must itself hold full trust, checked when
    /// the call is linked rather than by a full stack walk.
    /// </summary>
    [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
    public sealed class ConfigManager
    {
        /// <summary>
        /// Each ConfigFile value selects which loaded settings file a call goes to. The aliases
        /// share the numeric value of BackMeUpXML (1) or UserPrefsXML (3), so a switch over this
        /// enum sends ConfigFile.Settings, for example, into the UserPrefsXML case. RssUserPrefsXML
        /// (4) has no loaded file and no case, so every switch below sends it to the default
        /// branch.
        /// </summary>
        public enum ConfigFile { ConfigManagerXML, BackMeUpXML, RegisteredProvidersXML, UserPrefsXML, RssUserPrefsXML,
            // Other names callers use: the product's settings (BackMeUp.xml) and the user's (UserPrefs.xml).
            Behavior = BackMeUpXML, AutoShareSettings = BackMeUpXML, Agent = BackMeUpXML,
            Machine = BackMeUpXML, ProductInfo = BackMeUpXML, ConnectConfig = BackMeUpXML,
            User = UserPrefsXML, Settings = UserPrefsXML, UserPreference = UserPrefsXML, Gartelix_Settings = UserPrefsXML,
            USER_CONFIG = UserPrefsXML, CONNECT = UserPrefsXML, ClientSetting = UserPrefsXML }
        /// <summary>
        /// The numbering starts at 1, so default(ServerStatus), which is 0, is not a named member.
        /// The aliases fold onto six states: EchoFailed and Login_failed are both Disconnected (2),
        /// so setting either through App_Server_Status writes the offline flag as 1.
        /// </summary>
        public enum ServerStatus
        {
            Connected = 1,
            Disconnected = 2,
            Delayed = 3,
            Connecting = 4,
            Resuming = 5,
            Maintenance = 6,
            /// <summary>
            /// Aliases are equal values, not distinct states, so a test such as status ==
            /// ServerStatus.OK is true whenever the status is Connected.
            /// </summary>
            CONNECTED = Connected, Online = Connected, OK = Connected,
            DISCONNECTED = Disconnected, Offline = Disconnected, EchoFailed = Disconnected, Login_failed = Disconnected,
            BUSY = Delayed, CONNECTING = Connecting, LogingIn = Connecting, EchoPassed = Connecting,
            RESUME = Resuming, MAINTENANCE = Maintenance
        }
        /// <summary>
        /// There are only two real values, Default (0) and OAuth (1), and every alias equals one of
        /// them. The AuthType property produces only these two.
        /// </summary>
        public enum AuthTypes
        {
            Default,
            OAuth,
            NONE = Default, GoogleDocs = Default, Username = Default, GartelixCloud = Default,
            OAUTH = OAuth, OAuth3Legged = OAuth, OAUTH2_LEGGED = OAuth, OpenCloud = OAuth
        }

        /// <summary>
        /// Bit flags to test against the result of getSpecialHandling(). A registry value of "3"
        /// sets both bits, while "2" sets only the check-for-updates bit.
        /// </summary>
        public const int SPECIAL_HANDLING_DISABLE_PHONE_HOME = 0x00000001;
        public const int SPECIAL_HANDLING_DISABLE_CHECK_FOR_UPDATES = 0x00000002;

        /// <summary>
        /// The same passphrase goes to Encryptor for both encrypting and decrypting the Password,
        /// actok and actoksec registry values, so the read and write paths must keep passing this
        /// one constant.
        /// </summary>
        private const string REGISTRY_PWD_PHRASE = "REGISTRY_PWD_PHRASE_PLACEHOLDER";

        /// <summary>
        /// These string caches start empty. For most of them, empty means "not loaded yet", so the
        /// matching getter reads the registry or app settings again while the cache is still empty.
        /// </summary>
        private string _mApplicationDir = string.Empty;
        private string _mAppDataPath = string.Empty;
        private string _mUpgradeKey = string.Empty;
        /// <summary>
        /// The ProductType getter overwrites this on every get, so the initial value here is never
        /// returned.
        /// </summary>
        private string _mProductType = "Backup";
        private string _mProductName = string.Empty;
        private string _mCompanyName = string.Empty;
        private string _mPrimaryEmail = string.Empty;
        private string _mPassword = string.Empty;
        private string _mAccessToken = string.Empty;
        private string _mAccessTokenSecret = string.Empty;
        private string _mRemember = string.Empty;
        private string _primaryUserName = string.Empty;

        /// <summary>
        /// One Settings object for each ConfigFile value that has a file. They are assigned near
        /// the end of the constructor; if construction stops earlier, for example because the main
        /// config file is missing, they stay null and any call routed to them throws.
        /// </summary>
        private Settings _mConfigManagerXMLSettings;
        private Settings _mBackMeUpXMLSettings;
        private Settings _mRegisteredProvidersXMLSettings;
        private Settings _mUserPrefsXMLSettings;

        public string API_Base_Url = string.Empty;

        /// <summary>
        /// This status is held only in memory. The registry copy written by App_Server_Status is a
        /// 0/1 offline flag, not this enum.
        /// </summary>
        private ServerStatus _mServer_Status = ServerStatus.Connected;
        public string Password
        {
            // Lazy read cached in _mPassword. Only an empty cache triggers a registry read, so a
            // stored empty or missing value is looked up again on every get. The cache is
            // cleared when PrimaryEmail is set, so a switched user's password is read again.
            get
            {
                if (_mPassword == string.Empty)
                {
                    try
                    {
                        // Don't try to read password from registry if PrimaryEmail is an empty string!
                        if (string.IsNullOrEmpty(PrimaryEmail))
                        {
                            // Returns without touching the cache, so the next get tries the
                            // registry again once PrimaryEmail has been set.
                            return string.Empty;
                        }
                        // Reads HKCU\<base>\<PrimaryEmail>, value Password. A missing base key or
                        // user subkey leaves the cache empty. Any exception, including a failed
                        // decrypt, is swallowed, and the getter returns whatever is cached,
                        // possibly empty.
                        using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ConfigurationManager.AppSettings["Gartelix.RegistryBase"]))
                        {
                            if (key != null)
                            {
                                using (RegistryKey name1 = key.OpenSubKey(PrimaryEmail, true))
                                {
                                    if (name1 != null)
                                    {
                                        // The cast expects a string value. A value of another
                                        // registry kind throws, and the catch below swallows it.
                                        string pwd = (string)name1.GetValue("Password");
                                        if (string.IsNullOrEmpty(pwd) == false)
                                        {
                                            _mPassword = Encryptor.Decrypt(pwd, true, REGISTRY_PWD_PHRASE);
                                        }
                                        else
                                        {
                                            _mPassword = string.Empty;
                                        }
                                    }
                                }
                                key.Close();
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                return _mPassword;
            }
            set
            {
                string pwd = value;
                try
                {
                    // The base key is opened, not created, so without it the setter does nothing,
                    // and the cache is not updated either.
                    using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ConfigurationManager.AppSettings["Gartelix.RegistryBase"], true))
                    {
                        if (key != null)
                        {
                            // The plaintext is cached before the encrypted write. If a later
                            // registry call throws, the getter still returns the new value for
                            // this session while the registry keeps the old one.
                            _mPassword = pwd;
                            pwd = Encryptor.Encrypt(pwd, true, REGISTRY_PWD_PHRASE);
                            RegistryKey name1;
                            using (name1 = key.OpenSubKey(PrimaryEmail, true))
                            {
                                if (name1 == null)
                                {
                                    // The first write for a new user creates the user subkey and
                                    // then makes sure the matching .DEFAULT entry for the product
                                    // key exists.
                                    using (RegistryKey name2 = key.CreateSubKey(PrimaryEmail))
                                    {
                                        if (name2 != null)
                                        {
                                            name2.SetValue("Password", pwd);
                                            name2.Close();
                                        }
                                    }
                                    CheckAndCreateLicenseKeyPath(PrimaryEmail);
                                }
                                else
                                {
                                    name1.SetValue("Password", pwd);
                                    name1.Close();
                                }
                            }

                            key.Close();
                        }
                    }

                }
                catch (Exception e)
                {
                    DBG.ERROR(e.Message);
                }
            }
        }
        /// <summary>
        /// Follows the same lazy cache and registry layout as Password, under the value name actok
        /// and with the same passphrase. The PrimaryEmail setter clears this cache.
        /// </summary>
        public string AccessToken
        {
            get
            {
                if (_mAccessToken == string.Empty)
                {
                    try
                    {

                        // Don't try to read password from registry if PrimaryEmail is an empty string!
                        if (string.IsNullOrEmpty(PrimaryEmail))
                        {
                            return string.Empty;
                        }
                        using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ConfigurationManager.AppSettings["Gartelix.RegistryBase"]))
                        {
                            if (key != null)
                            {
                                using (RegistryKey name1 = key.OpenSubKey(PrimaryEmail, true))
                                {
                                    if (name1 != null)
                                    {
                                        string pwd = (string)name1.GetValue("actok");
                                        if (string.IsNullOrEmpty(pwd) == false)
                                        {
                                            _mAccessToken = Encryptor.Decrypt(pwd, true, REGISTRY_PWD_PHRASE);
                                        }
                                        else
                                        {
                                            _mAccessToken = string.Empty;
                                        }
                                    }
                                }
                                key.Close();
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                return _mAccessToken;
            }
            set
            {
                string tok = value;
                try
                {
                    using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ConfigurationManager.AppSettings["Gartelix.RegistryBase"], true))
                    {
                        if (key != null)
                        {
                            // As with Password, the cache takes the plaintext before the encrypted
                            // write, so a failed write still changes the in-memory value.
                            _mAccessToken = tok;
                            tok = Encryptor.Encrypt(tok, true, REGISTRY_PWD_PHRASE);
                            RegistryKey name1;
                            using (name1 = key.OpenSubKey(PrimaryEmail, true))
                            {
                                if (name1 == null)
                                {
                                    using (RegistryKey name2 = key.CreateSubKey(PrimaryEmail))
                                    {
                                        if (name2 != null)
                                        {
                                            name2.SetValue("actok", tok);
                                            name2.Close();
                                        }
                                    }
                                    CheckAndCreateLicenseKeyPath(PrimaryEmail);
                                }
                                else
                                {
                                    name1.SetValue("actok", tok);
                                    name1.Close();
                                }
                            }


                            key.Close();
                        }
                    }

                }
                catch (Exception e)
                {
                    DBG.ERROR(e.Message);
                }
            }
        }
        /// <summary>
        /// Follows the same pattern under the value name actoksec. When this setter has to create
        /// the user subkey, it does not call CheckAndCreateLicenseKeyPath, whereas the Password and
        /// AccessToken setters do.
        /// </summary>
        public string AccessTokenSecret
        {
            get
            {
                if (_mAccessTokenSecret == string.Empty)
                {
                    try
                    {

                        // Don't try to read password from registry if PrimaryEmail is an empty string!
                        if (string.IsNullOrEmpty(PrimaryEmail))
                        {
                            return string.Empty;
                        }
                        using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ConfigurationManager.AppSettings["Gartelix.RegistryBase"]))
                        {
                            if (key != null)
                            {
                                using (RegistryKey name1 = key.OpenSubKey(PrimaryEmail, true))
                                {
                                    if (name1 != null)
                                    {
                                        string pwdsec = (string)name1.GetValue("actoksec");
                                        if (string.IsNullOrEmpty(pwdsec) == false)
                                        {
                                            _mAccessTokenSecret = Encryptor.Decrypt(pwdsec, true, REGISTRY_PWD_PHRASE);
                                        }
                                        else
                                        {
                                            _mAccessTokenSecret = string.Empty;
                                        }
                                    }
                                }
                                key.Close();
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                return _mAccessTokenSecret;
            }
            set
            {
                string toksec = value;
                try
                {
                    using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ConfigurationManager.AppSettings["Gartelix.RegistryBase"], true))
                    {
                        if (key != null)
                        {
                            _mAccessTokenSecret = toksec;
                            toksec = Encryptor.Encrypt(toksec, true, REGISTRY_PWD_PHRASE);
                            RegistryKey name1;
                            using (name1 = key.OpenSubKey(PrimaryEmail, true))
                            {
                                if (name1 == null)
                                {
                                    using (RegistryKey name2 = key.CreateSubKey(PrimaryEmail))
                                    {
                                        if (name2 != null)
                                        {
                                            name2.SetValue("actoksec", toksec);
                                            name2.Close();
                                        }
                                    }
                                }
                                else
                                {
                                    name1.SetValue("actoksec", toksec);
                                    name1.Close();
                                }
                            }

                            key.Close();
                        }
                    }

                }
                catch (Exception e)
                {
                    DBG.ERROR(e.Message);
                }
            }
        }

        /// <summary>
        /// Stored as plain text under the value remember, with no encryption. If the user subkey
        /// exists but has no remember value, the cast yields null. Null does not equal
        /// string.Empty, so later gets skip the registry and return null until the PrimaryEmail
        /// setter resets the cache to empty.
        /// </summary>
        public string Remember
        {
            get
            {
                if (_mRemember == string.Empty)
                {
                    try
                    {
                        // Don't try to read password from registry if PrimaryEmail is an empty string!
                        if (string.IsNullOrEmpty(PrimaryEmail))
                        {
                            return string.Empty;
                        }
                        using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ConfigurationManager.AppSettings["Gartelix.RegistryBase"]))
                        {
                            if (key != null)
                            {
                                using (RegistryKey name = key.OpenSubKey(PrimaryEmail, true))
                                {
                                    if (name != null)
                                    {
                                        _mRemember = (string)name.GetValue("remember");
                                    }
                                }
                                key.Close();
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                return _mRemember;
            }
            set
            {
                string rem = value;
                try
                {
                    using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ConfigurationManager.AppSettings["Gartelix.RegistryBase"], true))
                    {
                        if (key != null)
                        {
                            // The cache is set before the write, and the write below stores this
                            // cached copy.
                            _mRemember = rem;
                            RegistryKey name1;
                            using (name1 = key.OpenSubKey(PrimaryEmail, true))
                            {
                                if (name1 == null)
                                {
                                    using (RegistryKey name2 = key.CreateSubKey(PrimaryEmail))
                                    {
                                        if (name2 != null)
                                        {
                                            name2.SetValue("remember", _mRemember);
                                            name2.Close();
                                        }
                                    }
                                }
                                else
                                {
                                    name1.SetValue("remember", _mRemember);
                                    name1.Close();
                                }
                            }

                            key.Close();
                        }
                    }

                }
                catch (Exception e)
                {
                    DBG.ERROR(e.Message);
                }
            }
        }

        /// <summary>
        /// Ensures that HKEY_USERS\.DEFAULT\&lt;base&gt;\&lt;email&gt; exists. An existing subkey
        /// is left alone, so an existing ProductKey is never overwritten. Otherwise the parent
        /// .DEFAULT\&lt;base&gt; is opened for writing and the email subkey is created with an
        /// empty ProductKey. A null or empty email does nothing, a missing parent creates nothing,
        /// and errors are only logged.
        /// </summary>
        private void CheckAndCreateLicenseKeyPath(string email)
        {
            if (!String.IsNullOrEmpty(email))
            {
                try
                {
                    string licKeyPath = ".DEFAULT\\" + ConfigurationManager.AppSettings["Gartelix.RegistryBase"];
                    string configKeyPath = string.Format(".DEFAULT\\{0}\\{1}", ConfigurationManager.AppSettings["Gartelix.RegistryBase"], email);
                    using (RegistryKey configKey = Registry.Users.OpenSubKey(configKeyPath))
                    {
                        if (configKey == null)
                        {
                            using (RegistryKey licKey = Registry.Users.OpenSubKey(licKeyPath, true))
                            {
                                if (licKey != null)
                                {
                                    RegistryKey customerKey = licKey.CreateSubKey(email);
                                    if (customerKey != null)
                                    {
                                        customerKey.SetValue("ProductKey", "");
                                        customerKey.Close();
                                    }
                                    licKey.Close();
                                }
                            }
                        }
                        else
                        {
                            configKey.Close();
                        }
                    }
                }
                catch (Exception e)
                {
                    DBG.ERROR(e.Message);
                }
            }
        }

        /// <summary>
        /// Writes AccessType as a DWORD under HKCU\&lt;base&gt;\&lt;emailAddress&gt;. For a new
        /// address it also creates the subkey and the .DEFAULT product-key entry. accessType is a
        /// string that SetValue must convert to a 32-bit integer, so it has to hold a number such
        /// as "1"; a non-numeric value throws and is only logged.
        /// </summary>
        public void SetUserType(string emailAddress, string accessType)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ConfigurationManager.AppSettings["Gartelix.RegistryBase"], true))
                {
                    if (key != null)
                    {
                        RegistryKey name1;
                        using (name1 = key.OpenSubKey(emailAddress, true))
                        {
                            if (name1 == null)
                            {
                                using (RegistryKey name2 = key.CreateSubKey(emailAddress))
                                {
                                    if (name2 != null)
                                    {
                                        name2.SetValue("AccessType", accessType, RegistryValueKind.DWord);
                                        name2.Close();
                                    }
                                }
                                CheckAndCreateLicenseKeyPath(emailAddress);
                            }
                            else
                            {
                                name1.SetValue("AccessType", accessType, RegistryValueKind.DWord);
                                name1.Close();
                            }
                        }
                        key.Close();
                    }
                }
            }
            catch (Exception e)
            {
                DBG.ERROR(e.Message);
            }
        }

        /// <summary>
        /// Setting the status also mirrors it to the registry. Only Disconnected and its aliases,
        /// such as Offline, write "1"; every other state writes "0".
        /// </summary>
        public ServerStatus App_Server_Status
        {
            get
            {
                return _mServer_Status;
            }
            set
            {
                _mServer_Status = value;
                if (value == ServerStatus.Disconnected)
                    GDriveServerStatus = "1";
                else
                    GDriveServerStatus = "0";
            }
        }

        public string GDocsUserName
        {
            get
            {
                if (string.IsNullOrEmpty(_primaryUserName))
                {
                    _primaryUserName = this.PrimaryEmail;
                    if (!string.IsNullOrEmpty(_primaryUserName) && _primaryUserName.Contains("@"))
                    {
                        _primaryUserName = _primaryUserName.Substring(0, _primaryUserName.IndexOf('@'));
                    }
                }
                return _primaryUserName;
            }
        }

        /// <summary>
        /// The install directory read from the machine registry in the constructor. It stays empty
        /// if that key was missing.
        /// </summary>
        public string InstallDir
        {
            get { return _mApplicationDir; }
        }

        public string InstanceDir
        {
            get
            {
                string InstanceDir = String.Format("{0}\\{1}\\{2}\\{3}\\instances\\", SpecialPaths.GetAppDataFolder(), CompanyName, ProductName, PrimaryEmail);

                return InstanceDir;
            }
        }

        /// <summary>
        /// The job id is upper-cased for both the folder and the file name, so "ab12" maps to
        /// InstanceDir + AB12\AB12.xml. A null jobId throws.
        /// </summary>
        public string PathToInstanceSettings(string jobId)
        {
            string subPath = Path.Combine(InstanceDir, jobId.ToUpper());
            return Path.Combine(subPath, jobId.ToUpper() + ".xml");
        }

        /// <summary>
        /// The same path as InstanceDir without the per-user part. The constructor opens
        /// UserPrefs.xml here.
        /// </summary>
        public string UserDataDir
        {
            get
            {
                string userDataDir = String.Format("{0}\\{1}\\{2}\\", SpecialPaths.GetAppDataFolder(), CompanyName, ProductName);
                return userDataDir;
            }
        }

        /// <summary>
        /// Null returns the directory itself. Otherwise the name is joined with Path.Combine, so a
        /// rooted fileName replaces the directory entirely.
        /// </summary>
        public string PathToUserData(string fileName)
        {
            if (fileName == null) return UserDataDir;
            return Path.Combine(UserDataDir, fileName);
        }

        /// <summary>
        /// Reads ProductKey from HKEY_USERS\.DEFAULT\&lt;base&gt;\&lt;PrimaryEmail&gt;, not from
        /// the current user's hive. If that subkey is absent, the getter creates it with an empty
        /// value and returns empty. A missing value, a failed read or a swallowed exception all
        /// give an empty string, never null.
        /// </summary>
        public string ProductKey
        {
            get
            {
                string productKey = string.Empty;
                try
                {
                    string productKeyPath = String.Format(".DEFAULT\\{0}\\{1}", ConfigurationManager.AppSettings["Gartelix.RegistryBase"], PrimaryEmail);
                    using (RegistryKey key = Registry.Users.OpenSubKey(productKeyPath))
                    {
                        if ((key != null))
                        {
                            productKey = (string)key.GetValue("ProductKey");
                            key.Close();
                        }
                        else
                        {
                            // write ProductKey string to our .DEFAULT registry account so the SyncService can read it.
                            CheckAndCreateLicenseKeyPath(PrimaryEmail);
                        }
                    }
                }
                catch (Exception)
                {
                }
                if (productKey == null)
                {
                    productKey = string.Empty;
                }
                return productKey;
            }
            set
            {
                // SetProductKey has no exception handling, so registry errors, such as lacking
                // write access to the .DEFAULT hive, reach whoever sets this property.
                this.SetProductKey(value);
            }
        }
        
        /// <summary>
        /// Write-only. It stores the given string as a DWORD named offline directly on the base
        /// key, not under the user subkey. Only "0" and "1" are passed in. A missing base key skips
        /// the write, and any exception is ignored.
        /// </summary>
        private string GDriveServerStatus
        {
            set
            {
                string serverStatus = value;
                try
                {
                    using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ConfigurationManager.AppSettings["Gartelix.RegistryBase"], true))
                    {
                        if (key != null)
                        {
                            key.SetValue("offline", serverStatus, RegistryValueKind.DWord);
                            key.Close();
                        }
                    }

                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// The single shared instance, built when the class initializes; the private constructor
        /// forces all callers through it. The constructor logs failures instead of throwing, so
        /// Instance is never null but may hold null Settings fields.
        /// </summary>
        public static readonly ConfigManager Instance = new ConfigManager();

        //constructor
        private ConfigManager()
        {
            // Starts empty so that the File.Exists check below fails when the machine key or its
            // ConfigManagerPath value is missing; a missing value casts to null, which also fails
            // that check.
            string pathToConfig = string.Empty;

            try
            {

                try
                {
                    // Reads the machine-wide install record from HKLM: the path to the main config
                    // file and the install directory used for BackMeUp.xml and
                    // RegisteredProviders.xml. Errors here are swallowed, and the missing-file
                    // check below then reports the result.
                    string registry_base = ConfigurationManager.AppSettings["Gartelix.RegistryBase"];
                    using (RegistryKey regkey = Registry.LocalMachine.OpenSubKey(registry_base))
                    {
                        if (regkey != null)
                        {
                       
                            pathToConfig = (string)regkey.GetValue("ConfigManagerPath");
                            _mApplicationDir = (string)regkey.GetValue("InstallDir");
                            regkey.Close();
                        }
                    }
                }
                catch
                {
                }
                try
                {
                    // Evaluating PrimaryEmail here loads it from HKCU into its cache. The code
                    // then reads any UpgradeKey from that user's .DEFAULT entry and creates the
                    // entry if it is absent. A null value leaves _mUpgradeKey empty.
                    if (!string.IsNullOrEmpty(PrimaryEmail))
                    {
                        string registryPath = string.Format(".DEFAULT\\{0}\\{1}", ConfigurationManager.AppSettings["Gartelix.RegistryBase"], PrimaryEmail);
                        using (RegistryKey key = Registry.Users.OpenSubKey(registryPath))
                        {
                            if (key != null)
                            {
                                string upgradeKey = (string)key.GetValue("UpgradeKey");
                                if (upgradeKey != null)
                                    _mUpgradeKey = upgradeKey;
                                key.Close();
                            }
                            else
                            {
                                CheckAndCreateLicenseKeyPath(PrimaryEmail);
                            }
                        }
                    }
                }
                catch
                {
                }


                if (!File.Exists(pathToConfig))
                {
                    DBG.ERROR("### ConfigManager::ConfigManager() - Config manager could not find its settings file - " +
                        pathToConfig);
                    // The outer catch below catches this and only logs it. Nothing is rethrown, so
                    // none of the four Settings fields are assigned.
                    throw new InstallationException("pathToConfig", "null");
                }

                _mConfigManagerXMLSettings = new Settings("", pathToConfig);
                // This must come after the line above, because GetAppDataSubDir reads the
                // Paths/App Data setting from the config just loaded. The path has no user segment
                // yet; UpdateAppDataPath adds PrimaryEmail later.
                _mAppDataPath = Path.Combine(SpecialPaths.GetAppDataFolder(), this.GetAppDataSubDir());

                // BackMeUp.xml and RegisteredProviders.xml live under the install directory, while
                // UserPrefs.xml lives under the per-user application data folder from UserDataDir.
                _mBackMeUpXMLSettings = new Settings("", Path.Combine(_mApplicationDir, "config\\BackMeUp.xml"));
                _mRegisteredProvidersXMLSettings = new Settings("", Path.Combine(_mApplicationDir, "providers\\RegisteredProviders.xml"));
                _mUserPrefsXMLSettings = new Settings("", Path.Combine(UserDataDir, "UserPrefs.xml"));
            }
            catch (Exception e)
            {
                DBG.ERROR(e.ToString());
            }
        }

        /// <summary>
        /// Reads Special Handling from the machine base key as a string and parses it as a decimal
        /// integer. It returns 0 when the key or value is missing (Convert.ToInt32 of null is 0),
        /// when the text is not a number, or when the value is stored as a non-string kind. Test
        /// the result against the SPECIAL_HANDLING_ flags.
        /// </summary>
        public int getSpecialHandling()
        {
            int findings = 0;

            try
            {
                string registry_base = ConfigurationManager.AppSettings["Gartelix.RegistryBase"];
                using (RegistryKey regkey = Registry.LocalMachine.OpenSubKey(registry_base))
                {
                    if (regkey != null)
                    {
                        findings = Convert.ToInt32((string)regkey.GetValue("Special Handling"));
                        regkey.Close();
                    }                    
                }
  			}
            catch
            {
            }

            return findings;
        }

        /// <summary>
        /// Reads from the main config file only, so it throws if that file did not load in the
        /// constructor.
        /// </summary>
        public string GetAppDataSubDir()
        {
           return _mConfigManagerXMLSettings.GetSettingStr("Paths", "App Data", "");

        }

        /// <summary>
        /// Joins fileName to the install directory. Null gives the install directory itself.
        /// </summary>
        public string PathToConfig(string fileName)
        {
            if (fileName == null) return _mApplicationDir;
            return Path.Combine(_mApplicationDir, fileName);
        }

        /// <summary>
        /// Re-read from the main config file on every get, defaulting to "Connect" when the setting
        /// is absent.
        /// </summary>
        public string ProductType
        {
            get
            {
                _mProductType = _mConfigManagerXMLSettings.GetSettingStr("Paths", "ProductType", "Connect");
                return _mProductType; 
            }
        }

        /// <summary>
        /// Read once from the ProductName app setting and then cached. An absent or empty setting
        /// falls back to a built-in name. UserDataDir and InstanceDir are built from this value, so
        /// changing it moves those folders.
        /// </summary>
        public string ProductName
        {
            get
            {
                   if ((_mProductName == string.Empty) || (_mProductName == ""))
                {
                    string pName = ConfigurationManager.AppSettings["ProductName"];
                    if ((pName == null) || (pName == string.Empty))
                        _mProductName = "MiviTec";
                    else
                        _mProductName = pName;
                }

                return _mProductName;
            }
        }

        /// <summary>
        /// Cached the same way as ProductName, from the CompanyName app setting with a built-in
        /// fallback. It forms the first folder level of UserDataDir and InstanceDir.
        /// </summary>
        public string CompanyName
        {
            get
            {
                if ((_mCompanyName == string.Empty) || (_mCompanyName == ""))
                {
                    string cname = ConfigurationManager.AppSettings["CompanyName"];
                    if ((cname == null) || (cname == string.Empty))
                        _mCompanyName = "Gartelix";
                    else
                        _mCompanyName = cname;
                }

                return _mCompanyName;
            }
        }



        /// <summary>
        /// Routes to the chosen file's Settings. RssUserPrefsXML, or any value without a case, is
        /// logged and returns null.
        /// </summary>
        public string[,] GetSettingAll(ConfigFile settingsFile, string section)
        {
            string[,] keyValuePairs = null;
            switch (settingsFile)
            {
                case ConfigFile.ConfigManagerXML:
                    keyValuePairs = _mConfigManagerXMLSettings.GetSettingAll(section);
                    break;
                case ConfigFile.BackMeUpXML:
                    keyValuePairs = _mBackMeUpXMLSettings.GetSettingAll(section);
                    break;
                case ConfigFile.RegisteredProvidersXML:
                    keyValuePairs = _mRegisteredProvidersXMLSettings.GetSettingAll(section);
                    break;
                case ConfigFile.UserPrefsXML:
                    keyValuePairs = _mUserPrefsXMLSettings.GetSettingAll(section);
                    break;
                default:
                    DBG.ERROR("### ConfigManager::GetSettingAll() - Invalid settingsFile enum - " + settingsFile.ToString());
                    break;                    
            }
            return keyValuePairs;
        }

        /// <summary>
        /// An enum value without a case, such as RssUserPrefsXML, logs an error and returns
        /// defaultValue unchanged.
        /// </summary>
        public string GetSettingStr(ConfigFile settingsFile, string section, string key, string defaultValue)
        {
            string result = defaultValue;
            switch (settingsFile)
            {
                case ConfigFile.ConfigManagerXML:
                    result = _mConfigManagerXMLSettings.GetSettingStr(section, key, defaultValue);
                    break;
                case ConfigFile.BackMeUpXML:
                    result = _mBackMeUpXMLSettings.GetSettingStr(section, key, defaultValue);
                    break;
                case ConfigFile.RegisteredProvidersXML:
                    result = _mRegisteredProvidersXMLSettings.GetSettingStr(section, key, defaultValue);
                    break;
                case ConfigFile.UserPrefsXML:
                    result = _mUserPrefsXMLSettings.GetSettingStr(section, key, defaultValue);
                    break;
                default:
                    DBG.ERROR("### ConfigManager::GetSettingStr() - Invalid settingsFile enum - " + settingsFile.ToString());
                    break;
            }
            return result;
        }

        /// <summary>
        /// An absent key reads as an empty string.
        /// </summary>
        public string GetSettingStr(ConfigFile settingsFile, string section, string key)
        {
            return GetSettingStr(settingsFile, section, key, string.Empty);
        }

        /// <summary>
        /// Reads Preferences/AuthType from BackMeUp.xml. The comparison is exact and
        /// case-sensitive: "OAuth" gives OAuth, while "OAUTH", "OAuth3Legged" or a missing key
        /// (read as "Default") all give Default.
        /// </summary>
        public AuthTypes AuthType
        {
            get
            {
                string authType = this.GetSettingStr(ConfigFile.BackMeUpXML, "Preferences", "AuthType", "Default");
                if (authType == "OAuth")
                    return AuthTypes.OAuth;

                return AuthTypes.Default;
            }
        }

        /// <summary>
        /// Uses the same routing as GetSettingStr. An unmatched file value is logged and returns
        /// defaultValue.
        /// </summary>
        public int GetSettingInt(ConfigFile settingsFile, string section, string key, int defaultValue)
        {
            int result = defaultValue;
            switch (settingsFile)
            {
                case ConfigFile.ConfigManagerXML:
                    result = _mConfigManagerXMLSettings.GetSettingInt(section, key, defaultValue);
                    break;
                case ConfigFile.BackMeUpXML:
                    result = _mBackMeUpXMLSettings.GetSettingInt(section, key, defaultValue);
                    break;
                case ConfigFile.RegisteredProvidersXML:
                    result = _mRegisteredProvidersXMLSettings.GetSettingInt(section, key, defaultValue);
                    break;
                case ConfigFile.UserPrefsXML:
                    result = _mUserPrefsXMLSettings.GetSettingInt(section, key, defaultValue);
                    break;
                default:
                    DBG.ERROR("### ConfigManager::GetSettingInt() - Invalid settingsFile enum - " + settingsFile.ToString());
                    break;
            }
            return result;
        }

        /// <summary>
        /// Writes through the chosen file's Settings. An unmatched value is only logged, so the
        /// write is dropped without an exception.
        /// </summary>
        public void SaveSettingStr(ConfigFile settingsFile, string section, string key, string value)
        {
            switch (settingsFile)
            {
                case ConfigFile.ConfigManagerXML:
                    _mConfigManagerXMLSettings.SaveSettingStr(section, key, value);
                    break;
                case ConfigFile.BackMeUpXML:
                    _mBackMeUpXMLSettings.SaveSettingStr(section, key, value);
                    break;
                case ConfigFile.RegisteredProvidersXML:
                    _mRegisteredProvidersXMLSettings.SaveSettingStr(section, key, value);
                    break;
                case ConfigFile.UserPrefsXML:
                    _mUserPrefsXMLSettings.SaveSettingStr(section, key, value);
                    break;
                default:
                    DBG.ERROR("### ConfigManager::SaveSettingStr() - Invalid settingsFile enum - " + settingsFile.ToString());
                    break;
            }
        }

        /// <summary>
        /// Uses the same routing and the same behavior for unmatched values as SaveSettingStr, for
        /// integer values.
        /// </summary>
        public void SaveSettingInt(ConfigFile settingsFile, string section, string key, int value)
        {
            switch (settingsFile)
            {
                case ConfigFile.ConfigManagerXML:
                    _mConfigManagerXMLSettings.SaveSettingInt(section, key, value);
                    break;
                case ConfigFile.BackMeUpXML:
                    _mBackMeUpXMLSettings.SaveSettingInt(section, key, value);
                    break;
                case ConfigFile.RegisteredProvidersXML:
                    _mRegisteredProvidersXMLSettings.SaveSettingInt(section, key, value);
                    break;
                case ConfigFile.UserPrefsXML:
                    _mUserPrefsXMLSettings.SaveSettingInt(section, key, value);
                    break;
                default:
                    DBG.ERROR("### ConfigManager::SaveSettingInt() - Invalid settingsFile enum - " + settingsFile.ToString());
                    break;
            }
        }

        /// <summary>
        /// Removes the key through the chosen file's Settings. An unmatched value is only logged.
        /// </summary>
        public void DeleteKey(ConfigFile settingsFile, string section, string key)
        {
            switch (settingsFile)
            {
                case ConfigFile.ConfigManagerXML:
                    _mConfigManagerXMLSettings.DeleteKey(section, key);
                    break;
                case ConfigFile.BackMeUpXML:
                    _mBackMeUpXMLSettings.DeleteKey(section, key);
                    break;
                case ConfigFile.RegisteredProvidersXML:
                    _mRegisteredProvidersXMLSettings.DeleteKey(section, key);
                    break;
                case ConfigFile.UserPrefsXML:
                    _mUserPrefsXMLSettings.DeleteKey(section, key);
                    break;
                default:
                    DBG.ERROR("### ConfigManager::DeleteKey() - Invalid settingsFile enum - " + settingsFile.ToString());
                    break;
            }
        }

        public String PrimaryEmail
        {
            get
            {
                if (_mPrimaryEmail == string.Empty)
                {
                    try
                    {
                        using (RegistryKey Key = Registry.CurrentUser.OpenSubKey(
                            ConfigurationManager.AppSettings["Gartelix.RegistryBase"]))
                        {
                            if (Key != null)
                            {
                                _mPrimaryEmail = (string)Key.GetValue("PrimaryEmail");
                                if (string.IsNullOrEmpty(_mPrimaryEmail))
                                {
                                    _mPrimaryEmail = string.Empty;
                                }
                                Key.Close();
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                if (string.IsNullOrEmpty(_mPrimaryEmail))
                {
                    return _mPrimaryEmail;
                }
                return _mPrimaryEmail.ToLower();
            }

            set
            {
                // The base key is opened, not created. Without it, neither the registry nor the
                // caches change, and only the user-name cache below is still reset for an empty
                // value.
                string email = value;
                try
                {
                    using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ConfigurationManager.AppSettings["Gartelix.RegistryBase"], true))
                    {
                        if (key != null)
                        {
                            // Stored as given, not lower-cased, so the registry may hold mixed
                            // case while readers see lower case. The cached password, tokens and
                            // remember flag are cleared so they are read again for this user.
                            _mPassword = string.Empty;
                            _mAccessToken = string.Empty;
                            _mAccessTokenSecret = string.Empty;
                            _mRemember = string.Empty;
                            _mPrimaryEmail = email;
                            key.SetValue("PrimaryEmail", email);
                            key.Close();
                        }
                    }
                }
                catch
                {
                }
                // Runs whether or not the registry write happened. A non-empty value leaves
                // _primaryUserName as it was.
                if (string.IsNullOrEmpty(email))
                {
                    _primaryUserName = string.Empty;
                }
            }
        }

        /// <summary>
        /// Creates a new Settings object for any file path on each call. It is not cached and not
        /// tied to the ConfigFile routing, so two calls for the same file give separate objects.
        /// </summary>
        public Settings GetSettings(string settingsFileName)
        {
            Settings mySettings = new Settings("",settingsFileName);
            return mySettings;
        }

        public void UpdateAppDataPath()
        {
            _mAppDataPath = Path.Combine(SpecialPaths.GetAppDataFolder(), this.GetAppDataSubDir());
            _mAppDataPath = Path.Combine(_mAppDataPath, this.PrimaryEmail);
            if (Directory.Exists(_mAppDataPath) == false)
                Directory.CreateDirectory(_mAppDataPath);
        }

        /// <summary>
        /// A null or empty file returns the current base path itself. Otherwise the name is joined
        /// to that path.
        /// </summary>
        public string AppDataPath(string file)
        {
            string path = _mAppDataPath;

            if ((file != null) && (file.Length != 0))
                path = Path.Combine(path, file);

            return path;
        }
        
        /// <summary>
        ///     private -> should be called only through the public getter/setter!
        /// </summary>
        private void SetProductKey(string productKey)
        {
            // write ProductKey string to our .DEFAULT registry account so the SyncService can read it.
            string config_key_path = string.Format(".DEFAULT\\{0}\\{1}", ConfigurationManager.AppSettings["Gartelix.RegistryBase"], PrimaryEmail);
            // Opens the .DEFAULT per-user key for writing and stores the key text. If that subkey
            // is absent, CheckAndCreateLicenseKeyPath creates it with an empty ProductKey instead.
            // Errors are not caught here.
            using (RegistryKey Key = Registry.Users.OpenSubKey(   config_key_path, true   )) {
                if (Key != null)
                {
                    Key.SetValue("ProductKey", (object)productKey);
                    Key.Close();
                }
                else
                {
                    // write ProductKey string to our .DEFAULT registry account so the SyncService can read it.
                    CheckAndCreateLicenseKeyPath(PrimaryEmail);
                }
            }
        }

        /// <summary>
        /// Follows the same registry steps as SetProductKey, for the UpgradeKey value. The cache at
        /// the end is updated whether or not the registry write took place. A registry exception
        /// skips that update and propagates to the caller.
        /// </summary>
        private void SetUpgradeKey(string upgradeKey)
        {
            // write UpgradeKey string to our .DEFAULT registry account so the SyncService can read it.
            string config_key_path = string.Format(".DEFAULT\\{0}\\{1}", ConfigurationManager.AppSettings["Gartelix.RegistryBase"], PrimaryEmail);
            using (RegistryKey Key = Registry.Users.OpenSubKey( config_key_path, true ))
            {
                if (Key != null)
                {
                    Key.SetValue("UpgradeKey", (object)upgradeKey);
                    Key.Close();
                }
                else
                {
                    // write UpgradeKey string to our .DEFAULT registry account so the SyncService can read it.
                    CheckAndCreateLicenseKeyPath(PrimaryEmail);
                }
            }
            _mUpgradeKey = upgradeKey;
        }

        public string UpgradeKey
        {
            get { return _mUpgradeKey; }
            set { SetUpgradeKey(value); }
        }

        /// <summary>
        /// True only for Connected and its aliases. Connecting, Resuming, Delayed and Maintenance
        /// all count as not online.
        /// </summary>
        public bool IsOnline()
        {
            return (_mServer_Status == ServerStatus.Connected);
        }

        /// <summary>
        /// Stored as the text of a bool, "True" or "False". An absent value defaults to "True", but
        /// an absent base key gives false. Non-boolean text or a non-string value throws, which is
        /// logged, and the result is false.
        /// </summary>
        public bool StartAutomatically
        {
            get
            {
                bool startAutomatically = false;
                try
                {
                    using (RegistryKey Key = Registry.CurrentUser.OpenSubKey(ConfigurationManager.AppSettings["Gartelix.RegistryBase"], true))
                    {
                        if (Key != null)
                        {
                            string strBool = (string)Key.GetValue("StartAutomatically", "True");
                            if ((strBool != null) && (strBool != string.Empty))
                            {
                                startAutomatically = Convert.ToBoolean(strBool);
                            }
                            Key.Close();
                        }
                    }
                }
                catch (Exception e)
                {
                    DBG.ERROR("Get StartAutomatically value from registry - " + e.ToString());
                }
                return startAutomatically;
            }
            set
            {
                try
                {
                    // Unlike the other setters in this class, this one creates the base key if it
                    // does not exist, so it also works on a fresh profile.
                    using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ConfigurationManager.AppSettings["Gartelix.RegistryBase"],RegistryKeyPermissionCheck.ReadWriteSubTree))
                    {
                        if (key != null)
                        {
                            key.SetValue("StartAutomatically", value.ToString());
                            key.Close();
                        }
                    }
                }
                catch (Exception e)
                {
                    DBG.ERROR("Set StartAutomatically value from registry - " + e.ToString());
                }
            }
        }
    }
}
