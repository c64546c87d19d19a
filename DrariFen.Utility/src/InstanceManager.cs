using System;
using System.IO;
using System.Collections;
using System.Security.Permissions;

namespace DrariFen.Utility
{
    [PermissionSet(SecurityAction.LinkDemand, Name="FullTrust")]
    public sealed class InstanceManager
    {
        /// <summary>
        /// hashtable of settings available, key is the plan guid
        /// </summary>
        Hashtable mSettings = new Hashtable();

        #region Singleton
        /// <summary>
        /// manages the list of available instance setting files located within User Instance Data Dir
        /// </summary>
        static public readonly InstanceManager Instance = new InstanceManager();


        /// <summary>
        /// load all instance settings from Instance Data Dir
        /// each file is named upper case guid of the plan id [/Data/Settings/Instances/{41DCFF8F-4405-4496-8C7F-3CB299FD7E0E}.xml]
        /// </summary>
        InstanceManager()
        {
            // Any exception stops loading; plans loaded before it stay cached and the error is
            // only logged.
            try {
                DBG.INFO("Initializing InstanceManager...");
                if( Directory.Exists(ConfigManager.Instance.InstanceDir) )
                {
                    // Subfolders are searched too, but only the file name becomes the key, so
                    // equally named files in different folders overwrite each other.
                    string[] files = Directory.GetFiles(ConfigManager.Instance.InstanceDir, "*.xml", SearchOption.AllDirectories);
                    if( files.Length == 0 )
                        return; // none found

                    foreach( string fpath in files )
                    {
                        string plan_guid = Path.GetFileNameWithoutExtension(fpath);
                        DBG.INFO("InstanceManager: loading settings file for plan: "+plan_guid);
                        Settings s = new Settings(string.Empty, fpath);
                        // Keys are upper-cased here and in every lookup so plan guids match
                        // regardless of case.
                        mSettings[plan_guid.ToUpper()] = s;
                    }
                    DBG.INFO("InstanceManager initialized.");
                }
            }
            catch(Exception e) { DBG.ERROR("InstanceManager::ctor exception : "+e.ToString()); }
        }
        #endregion //Singleton

        /// <summary>
        /// returns the settings of a given plan, creating a settings file if none exists
        /// </summary>
        public Settings LoadOrCreateInstance(string plan_guid)
        {
            // Order: cache first, then the file on disk via LoadSettings, and only then a new
            // Settings for the instance path. A null plan_guid throws at ToUpper.
            Settings s = (Settings)mSettings[plan_guid.ToUpper()];
            if( s == null )
            {
	LoadSettings(plan_guid);
            s = (Settings)mSettings[plan_guid.ToUpper()];
            if( s == null )
            {
                    DBG.INFO("InstanceManager::LoadOrCreateInstance - creating settings file for plan: "+plan_guid);
                string fpath = ConfigManager.Instance.PathToInstanceSettings(plan_guid);
                    s = new Settings(string.Empty, fpath);
                    mSettings[plan_guid.ToUpper()] = s;
                }
            }
            return s;
        }

        /// <summary>
        /// loads the settings file of a given plan if it exists
        /// </summary>
        public void LoadSettings(string plan_guid)
        {
            DBG.INFO("InstanceManager::LoadSettings - loading settings file for plan: "+plan_guid);
            string fpath = ConfigManager.Instance.PathToInstanceSettings(plan_guid);
            // Any cached entry for the plan is replaced by a freshly loaded Settings object.
            if( File.Exists(fpath) )
            {
                Settings s = new Settings(string.Empty, fpath);
                    mSettings[plan_guid.ToUpper()] = s;
                DBG.INFO("InstanceManager::LoadSettings - settings file loaded.");
                return;
            }
            DBG.ERROR("InstanceManager::LoadSettings - no such files.");
        }


        /// <summary>
        /// returns a list of settings{plan_guid->Settings object}
        /// </summary>
        public Hashtable GetSettingList()
        {
            // Returns the live table, not a copy; changes made through it alter the cache used by
            // every lookup.
            return this.mSettings;
        }
        /// <summary>
        /// to get a value of a key from a section for a given plan
        /// </summary>
        /// <param name="plan_guid">to specify which plan you want to get from</param>
        public string GetSettingStr(string plan_guid, string section, string key, string defaultValue)
        {
            // Unlike LoadOrCreateInstance, the get, save and delete methods never create a
            // Settings for an unknown plan; they return defaultValue or do nothing.
            Settings s = (Settings)mSettings[plan_guid.ToUpper()];
            if( s == null )
            {
            LoadSettings(plan_guid);
            s = (Settings)mSettings[plan_guid.ToUpper()];
            if( s == null )
            {
                    DBG.ERROR("InstanceManager::GetSettingStr called for non-existent plan: "+plan_guid);
                return defaultValue;
            }
            }
            return s.GetSettingStr(section, key, defaultValue);
        }
        /// <summary>
        /// to get a value of a key from a section for a given plan
        /// </summary>
        /// <param name="plan_guid">to specify which plan you want to get from</param>
        public int GetSettingInt(string plan_guid, string section, string key, int defaultValue)
        {
            Settings s = (Settings)mSettings[plan_guid.ToUpper()];
            if( s == null )
            {
            LoadSettings(plan_guid);
            s = (Settings)mSettings[plan_guid.ToUpper()];
            if( s == null )
            {
                    DBG.ERROR("InstanceManager::GetSettingInt called for non-existent plan: "+plan_guid);
                return defaultValue;
            }
            }
            return s.GetSettingInt(section, key, defaultValue);
        }
        /// <summary>
        /// to save a value of a key in a section for a given plan
        /// </summary>
        /// <param name="plan_guid">to specify which plan you want to save to</param>
        public void SaveSettingStr(string plan_guid, string section, string key, string value)
        {
            Settings s = (Settings)mSettings[plan_guid.ToUpper()];
            if( s == null )
            {
            LoadSettings(plan_guid);
            s = (Settings)mSettings[plan_guid.ToUpper()];
            if( s == null )
                {
                    DBG.ERROR("InstanceManager::SaveSettingStr called for non-existent plan: "+plan_guid);
                    return;
                }
            }
            // Writes to one plan are serialized by locking its Settings object; reads take no
            // lock.
            lock(s) {
	s.SaveSettingStr(section, key, value);
            }
        }
        /// <summary>
        /// to save a value of a key in a section for a given plan
        /// </summary>
        /// <param name="plan_guid">to specify which plan you want to save to</param>
        public void SaveSettingInt(string plan_guid, string section, string key, int value)
        {
            Settings s = (Settings)mSettings[plan_guid.ToUpper()];
            if( s == null )
            {
	LoadSettings(plan_guid);
            s = (Settings)mSettings[plan_guid.ToUpper()];
            if( s == null )
                {
                    DBG.ERROR("InstanceManager::SaveSettingInt called for non-existent plan: "+plan_guid);
                    return;
                }
            }
            lock(s) {
	s.SaveSettingInt(section, key, value);
            }
        }
        public void DeleteKey(string plan_guid, string section, string key)
        {
            Settings s = (Settings)mSettings[plan_guid.ToUpper()];
            if( s == null )
            {
	LoadSettings(plan_guid);
            s = (Settings)mSettings[plan_guid.ToUpper()];
            if( s == null )
                {
                    DBG.ERROR("InstanceManager::DeleteKey called for non-existent plan: "+plan_guid);
                    return;
                }
            }
            lock(s) {
	s.DeleteKey(section, key);
            }
        }
    }
}
