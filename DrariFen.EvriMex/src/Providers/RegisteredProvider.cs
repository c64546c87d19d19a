/*
 * Holds a provider's registration record, reads such records from a RegisteredProviders.xml
 * settings file, and loads the provider or its configuration panel from the named assembly by
 * reflection. A lookup by name and type first reads the provider's GUID text, then calls the GUID
 * lookup, which reads each field under the uppercase GUID and builds a record. That record feeds
 * LoadProvider, which creates Class as an IProvider, or LoadProviderConfigPanel, which creates a
 * panel class chosen by IsSubscription. Both loaders refuse an assembly whose public key token
 * differs from the executing assembly's. Overloads without a path take their folder from
 * ConfigManager.Instance, and every lookup reloads the file.
 */
#region Using

using System;
using System.IO;
using System.Reflection;
using System.Collections;
using System.Configuration;
using System.Security.Permissions;

using DrariFen.Utility;

#endregion

namespace DrariFen.EvriMex.Providers
{
    #region RegisteredProvider Class

    /// <summary>
    /// RegisteredProvider contains the meta-data for providers that have been 
    /// registered with the core.
    /// </summary>
    [PermissionSet(SecurityAction.InheritanceDemand, Name = "FullTrust")]
    [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
    public class RegisteredProvider
    {
        #region Public Members
        // Name of the provider
        public String Name;
        // Friendly name of the provider
        public String FriendlyName;
        // Description for the provider
        public String Description;
        // Guid of the provider
        public String Id;
        // The type of provider
        public String Type;
        // assembly of the provider
        public String Assembly;
        // Class name to load the provider
        public String Class;
        // Class name for the subscription config UI
        public String SubscribeConfigPanelClass;
        // Class name for the publish config UI
        public String PublishConfigPanelClass;
        // Long description
        public String LongDescription;
        // Boolean if we allow config for this service
        public Boolean AllowConfig;
        /// <summary>
        /// Picks which panel class LoadProviderConfigPanel requires and creates:
        /// SubscribeConfigPanelClass when true, PublishConfigPanelClass when false.
        /// </summary>
        public Boolean IsSubscription;
        #endregion

        #region Static methods
        /// <summary>
        /// Leaves every field at its default, null for the strings and false for the flags, for
        /// callers that set the public fields one by one.
        /// </summary>
        public RegisteredProvider()
        {
        }

        /// <summary>
        /// Copies each argument into the matching public field; the GUID overload of
        /// GetRegisteredProvider passes its uppercased GUID string as id, so Id holds that form.
        /// </summary>
        public RegisteredProvider(String name,
            String friendlyName,
            String description,
            String id,
            String type,
            String assembly,
            String className,
            String subscribeConfigPanelClassName,
            String publishConfigPanelClassName,
            String longDescription,
            Boolean allowConfig,
            Boolean isSubscription)
        {
            Name = name;
            FriendlyName = friendlyName;
            Description = description;
            LongDescription = longDescription;

            Id = id;
            Type = type;
            Assembly = assembly;
            Class = className;
            SubscribeConfigPanelClass = subscribeConfigPanelClassName;
            PublishConfigPanelClass = publishConfigPanelClassName;
            AllowConfig = allowConfig;
            IsSubscription = isSubscription;
        }

        public override String ToString()
        {
            // Null fields concatenate as empty text, so a record with only Name set to x prints as
            // Name: x, Id: , Type: , Assembly: .
            return "Name: " + this.Name + ", Id: " + this.Id + ", Type: " + Type + ", Assembly: " + Assembly;
        }

        /// <summary>
        /// File.Exists also returns false for a null or empty path and for a file the caller cannot
        /// read, so all of these raise the same exception; its message names
        /// RegisteredProviders.xml whatever path was passed.
        /// </summary>
        public static Settings LoadRegisteredProviderSettings(String pathToSettings)
        {
            // verify the path is valid
            if (!File.Exists(pathToSettings))
                throw new ConfigurationException("RegisteredProviders.xml is missing");

            return new Settings(String.Empty, pathToSettings);
        }

        /// <summary>
        /// Return a list of providers of a given type
        /// </summary>
        public static IEnumerable GetRegisteredProviders(String providerType)
        {
            // GetSettingAll receives providerType, the same value the name-based
            // GetRegisteredProvider passes as the first argument of GetSettingStr.
            String pathToConfig = ConfigManager.Instance.PathToConfig("providers\\RegisteredProviders.xml");
            Settings settings = LoadRegisteredProviderSettings(pathToConfig);

            return settings.GetSettingAll(providerType);
        }

        // Returns the provider registered for a given provider ID
        public static RegisteredProvider GetRegisteredProvider(Guid providerID)
        {
            ConfigManager cm = ConfigManager.Instance;

            // Resolves the providers folder through ConfigManager and delegates to the overload
            // that takes an explicit folder.
            return GetRegisteredProvider(cm.PathToConfig("providers"), providerID);
        }

        public static RegisteredProvider GetRegisteredProvider(String pathToProviders, Guid providerID)
        {
            String pathToConfig = System.IO.Path.Combine(pathToProviders, "RegisteredProviders.xml");
            Settings settings = LoadRegisteredProviderSettings(pathToConfig);

            // Guid.ToString gives the hyphenated 36-character form with lowercase hex letters;
            // ToUpper changes only those letters, so the entries must be keyed in uppercase and Id
            // ends up uppercase as well.
            String IDKey = providerID.ToString().ToUpper();

            String providerName = settings.GetSettingStr(IDKey, "Name", null);
            String providerFriendlyName = settings.GetSettingStr(IDKey, "Friendly Name", null);
            String providerType = settings.GetSettingStr(IDKey, "Type", null);
            String providerDescription = settings.GetSettingStr(IDKey, "Description", null);
            String providerAssembly = settings.GetSettingStr(IDKey, "Assembly", null);
            String providerClass = settings.GetSettingStr(IDKey, "Class", null);
            String subscribeConfigPanelClass = settings.GetSettingStr(IDKey, "SubscribeConfigPanelClass", null);
            String publishConfigPanelClass = settings.GetSettingStr(IDKey, "PublishConfigPanelClass", null);
            String providerLongDescription = settings.GetSettingStr(IDKey, "Long Description", null);
            // Convert.ToBoolean accepts True or False in any letter case and throws
            // FormatException on any other text; the third arguments here are True for AllowConfig
            // and False for IsSubscription.
            Boolean allowConfig = Convert.ToBoolean(settings.GetSettingStr(IDKey, "AllowConfig", Boolean.TrueString));
            Boolean isSubscription = Convert.ToBoolean(settings.GetSettingStr(IDKey, "IsSubscription", Boolean.FalseString));

            return new RegisteredProvider(providerName, providerFriendlyName, providerDescription, IDKey, 
                providerType, providerAssembly, providerClass, subscribeConfigPanelClass, publishConfigPanelClass, providerLongDescription, 
                allowConfig, isSubscription);
        }

        public static RegisteredProvider GetRegisteredProvider(String providerName, String providerType)
        {
            ConfigManager cm = ConfigManager.Instance;

            return GetRegisteredProvider(cm.PathToConfig("providers"), providerName, providerType);
        }

        public static RegisteredProvider GetRegisteredProvider(String pathToProviders, String providerName, String providerType)
        {
            String pathToConfig = System.IO.Path.Combine(pathToProviders, "RegisteredProviders.xml");
            Settings settings = LoadRegisteredProviderSettings(pathToConfig);

            // Reads the provider's GUID text with providerType as the first argument and
            // providerName as the second; the empty third argument and the check below both end in
            // a null result for a provider that is not found.
            String providerIDStr = settings.GetSettingStr(providerType, providerName, "");

            if (providerIDStr == null || providerIDStr == "")
                // Provider not found
                return null;

            // new Guid throws FormatException if the stored text is not a GUID; otherwise the GUID
            // overload loads the settings file a second time to read the full record.
            return GetRegisteredProvider(pathToProviders, new Guid(providerIDStr));
        }

        public static IProvider LoadProvider(RegisteredProvider providerInfo)
        {
            ConfigManager cm = ConfigManager.Instance;
            // Unlike the other overloads without a path, this one resolves the assembly against
            // ConfigManager.InstallDir rather than the providers config folder.
            return LoadProvider(cm.InstallDir, providerInfo);
        }

        /// <summary>
        /// Loads the provider of a given type.
        /// </summary>
        public static IProvider LoadProvider(String pathToProviders, RegisteredProvider providerInfo)
        {
            IProvider result;

            // build the path to the assembly
            String pathToAssembly = System.IO.Path.Combine(pathToProviders, providerInfo.Assembly);

            DBG.VERBOSE("LoadProvider - loading assembly: " + Path.GetFileName(pathToAssembly));

            // IsAssemblyTrusted needs an Assembly object, so the file is loaded here before any
            // instance is created from it.
            Assembly assembly = System.Reflection.Assembly.LoadFrom(pathToAssembly);

            DBG.VERBOSE("LoadProvider - assembly loaded: " + Path.GetFileName(pathToAssembly));

            if (RegisteredProvider.IsAssemblyTrusted(assembly) == false)
                throw new ConfigurationException("Untrusted Provider found in Providers directory!");

            DBG.VERBOSE("LoadProvider - creating provider from type: " + Path.GetFileName(pathToAssembly));
            
            // CreateInstanceFrom takes the file path and the type name stored in Class, runs that
            // type's public parameterless constructor and wraps the object in an ObjectHandle.
            System.Runtime.Remoting.ObjectHandle ProviderImpl = Activator.CreateInstanceFrom(pathToAssembly, providerInfo.Class);

            DBG.VERBOSE("LoadProvider - provider created from type: " + Path.GetFileName(pathToAssembly));
            DBG.VERBOSE("LoadProvider - unwrapping provider: " + Path.GetFileName(pathToAssembly));

            // The cast throws InvalidCastException if the created type does not implement
            // IProvider.
            result = (IProvider)ProviderImpl.Unwrap();

            DBG.VERBOSE("LoadProvider - provider unwrapped: " + Path.GetFileName(pathToAssembly));

            return result;
        }

        /// <summary>
        /// Loads the configuration panel for a provider of a given type.
        /// </summary>
        [CLSCompliant(false)]
        public static Object LoadProviderConfigPanel(RegisteredProvider providerInfo)
        {
            // Resolves the assembly against the providers config folder, whereas the one-argument
            // LoadProvider uses InstallDir.
            return LoadProviderConfigPanel(ConfigManager.Instance.PathToConfig("providers"), providerInfo);
        }

        /// <summary>
        /// Loads the configuration panel for a provider of a given type.
        /// </summary>
        [CLSCompliant(false)]
        public static Object LoadProviderConfigPanel(String pathToProviders, RegisteredProvider providerInfo)
        {
            Object result;

            // build the path to the assembly
            String pathToAssembly = System.IO.Path.Combine(pathToProviders, providerInfo.Assembly);

            // load the assembly
            Assembly assembly = System.Reflection.Assembly.LoadFrom(pathToAssembly);

            if (RegisteredProvider.IsAssemblyTrusted(assembly) == false)
                throw new ConfigurationException("Untrusted Provider found in Providers directory!");

            // make sure there has a config panel defined for this provider
            if (providerInfo.IsSubscription == false && providerInfo.PublishConfigPanelClass == null)
                throw new ApplicationException("Publish Provider has no config panel class");

            if (providerInfo.IsSubscription == true && providerInfo.SubscribeConfigPanelClass == null)
                throw new ApplicationException("Subscription Provider has no config panel class");

            // create the object instance based on the info provided
            System.Runtime.Remoting.ObjectHandle ProviderObjHandle = null;
                
            if (providerInfo.IsSubscription)
                ProviderObjHandle = Activator.CreateInstanceFrom(pathToAssembly, providerInfo.SubscribeConfigPanelClass);
            else
                ProviderObjHandle = Activator.CreateInstanceFrom(pathToAssembly, providerInfo.PublishConfigPanelClass);

            // The unwrapped object is returned untyped, so the caller casts it to whatever panel
            // type it expects.
            if (ProviderObjHandle != null)
                result = ProviderObjHandle.Unwrap();
            else
                throw new ApplicationException("Unable to load provider config panel");

            return result;
        }

        public static Boolean IsAssemblyTrusted(Assembly a)
        {
            // The executing assembly's token is read outside the try, so only failures involving
            // the candidate assembly are turned into a false result.
            Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            Byte[] myPublicKeyToken = myAssembly.GetName().GetPublicKeyToken();

            try
            {
                Byte[] assemblyPublicKeyToken = a.GetName().GetPublicKeyToken();

                if (assemblyPublicKeyToken == null)
                {
                    DBG.WARNING("Untrusted assembly: " + a.GetName());
                    return false;
                }

                // A token of another length is rejected, so a signed candidate does not pass
                // beside an unsigned host.
                if (assemblyPublicKeyToken.Length != myPublicKeyToken.Length)
                    return false;

                // Compares byte by byte; with ordinary 8-byte tokens the loop runs eight times and
                // reaches true only if every position matches.
                for (int i = 0; i < myPublicKeyToken.Length; i++)
                {
                    if (myPublicKeyToken[i] != assemblyPublicKeyToken[i])
                        return false;
                }

                return true;
            }
            catch (Exception e)
            {
                // Any exception while reading the candidate's name or token is logged and counted
                // as a mismatch, so the loaders then throw ConfigurationException.
                DBG.ERROR(e.ToString());
                return false;
            }
        }
        #endregion
    }
    #endregion
}
