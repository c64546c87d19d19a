using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using DrariFen.BMU;
using DrariFen.EvriMex;
using DrariFen.EvriMex.DataAccess;
using DrariFen.EvriMex.GoogleDocs;
using DrariFen.Utility;
using Microsoft.Win32;
using Xunit;

namespace Sync.Tests
{
    /// <summary>
    /// What the installer and the client's first start leave behind, then the client's start of
    /// the engine: the document store stand-in on a free port with its account, an install
    /// folder with the engine's config files and the provider, the data location (HKCU
    /// AppDataLocation) in a folder of the run's own, the account signed in, the default plan and
    /// its rules written as the client writes them (plus a rule excluding Files\Private), and
    /// BMUService started. HOME, the Mono registry and the temp folder are the run's own.
    /// </summary>
    public class SyncFixture : IDisposable
    {
        public const string RegistryBase = @"Software\Gartelix\MiviTec";
        public const string Email = "alex.doe@mail.example";
        public const string Password = "secret";
        public static readonly Guid PlanId = new Guid("A332B613-3180-4933-A36F-0572C0AD8D6B");
        public const string ProviderTypeId = "4ED43320-C40A-4F17-B649-33A19E0BB53B";

        public readonly string InstallDir;
        public readonly string FilesFolder;
        public readonly string PrivateFolder;
        public readonly StoreClient Store;
        public BMUService Service;
        public readonly IEngineController Engine;
        private readonly Process mStore;

        public SyncFixture()
        {
            string home = Environment.GetEnvironmentVariable("HOME");
            int port = FreePort();
            string storeUrl = "http://127.0.0.1:" + port + "/";
            Environment.SetEnvironmentVariable("DOCSTORE_URL", storeUrl);
            mStore = StartStore(port, Path.Combine(home, "store"));
            Store = new StoreClient(storeUrl, Email, Password);

            // The install folder: config files and the provider, as the build lays them out. The
            // engine's worker and the plan's poll run often here so the jobs finish quickly.
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            InstallDir = Path.Combine(home, "install");
            Directory.CreateDirectory(Path.Combine(InstallDir, "config"));
            Directory.CreateDirectory(Path.Combine(InstallDir, "providers"));
            foreach (string file in Directory.GetFiles(Path.Combine(bin, "config"), "*.xml"))
                File.Copy(file, Path.Combine(InstallDir, "config", Path.GetFileName(file)), true);
            File.Copy(Path.Combine(bin, "providers", "RegisteredProviders.xml"), Path.Combine(InstallDir, "providers", "RegisteredProviders.xml"), true);
            File.Copy(Path.Combine(bin, "DrariFen.Providers.dll"), Path.Combine(InstallDir, "DrariFen.Providers.dll"), true);
            Settings backMeUp = new Settings(string.Empty, Path.Combine(InstallDir, "config", "BackMeUp.xml"));
            backMeUp.SaveSettingStr("BackupController", "SleepInterval", "300");
            backMeUp.SaveSettingStr("AutoShareSettings", "RssFeedPollingInterval", "2");

            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(RegistryBase))
            {
                key.SetValue("InstallDir", InstallDir);
                key.SetValue("ConfigManagerPath", Path.Combine(InstallDir, "config", "ConfigManager.xml"));
            }
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryBase))
                key.SetValue("AppDataLocation", Path.Combine(home, "data"));
            Registry.CurrentUser.CreateSubKey(RegistryBase + "\\" + Email).Close();

            // Sign-in (AccountRegistrationCtrl), then the per-user paths, plan and rules
            // (AutoSyncMonitorShell.UpdateRegistrationInformation, InitializeSettingsFile,
            // InitializeRulesFile, LoadSettings).
            SignIn();

            FilesFolder = UserPath("[DrariFen_DataFiles]");
            PrivateFolder = Path.Combine(FilesFolder, "Private");
            foreach (string token in new string[] { "[DrariFen_Data]", "[DrariFen_DataFiles]", "[DrariFen_DataTrash]", "[DrariFen_DataFolders]", "[DrariFen_DataUploads]", "[DrariFen_DataGDrive]" })
                Directory.CreateDirectory(UserPath(token));
            Directory.CreateDirectory(PrivateFolder);
            WritePlan();
            WriteRules();

            Service = new BMUService(ConfigurationManager.AppSettings["Gartelix.Server.ServiceInternalName"]);
            Service.DoOnStart();
            Engine = ProxyEngineControllerFactory.Instance.GetEngineController(ConfigurationManager.AppSettings["Gartelix Service Url"]);
        }

        /// <summary>
        /// Apart from the constructor, so that Mono, which may run a type's static initialiser
        /// when it compiles a method using it, reads the settings only once they are in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SignIn()
        {
            ConfigManager.Instance.App_Server_Status = ConfigManager.ServerStatus.Connected;
            GoogleDocsServiceManager.Instance.SetUserCredentials(Email, Password);
            GoogleDocsServiceManager.Instance.Login(string.Empty, string.Empty);
            ConfigManager.Instance.PrimaryEmail = Email;
            ConfigManager.Instance.Password = Password;
            ConfigManager.Instance.UpdateAppDataPath();
        }

        public static string UserPath(string token)
        {
            return string.Format(SpecialPaths.GetSpecialPath(token), Email);
        }

        /// <summary>
        /// The remote engine, reached as ProxyEngineController reaches it.
        /// </summary>
        public EngineController RemoteEngine
        {
            get { return (EngineController)Activator.GetObject(typeof(EngineController), ConfigurationManager.AppSettings["Gartelix Service Url"]); }
        }

        /// <summary>
        /// Polls until the condition holds, or fails after the timeout.
        /// </summary>
        public static void WaitFor(Func<bool> condition, string what, int seconds = 60)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out waiting for " + what);
                Thread.Sleep(250);
            }
        }

        private static void WritePlan()
        {
            string id = PlanId.ToString().ToUpper();
            Directory.CreateDirectory(ConfigManager.Instance.AppDataPath("instances\\" + id));
            Settings plan = new Settings(string.Empty, ConfigManager.Instance.AppDataPath("instances\\" + id + "\\" + id + ".xml"));
            string share = "GoogleDocs BackupSync";
            plan.SaveSettingStr("ProviderSettings", "ShareId", share);
            plan.SaveSettingStr("ProviderSettings", "usermachine", share);
            plan.SaveSettingStr("ProviderSettings", "AutoShareTask", "Backup");
            plan.SaveSettingStr("ProviderSettings", "ShareOwner", Email);
            plan.SaveSettingStr("ProviderSettings", "ShareName", share);
            plan.SaveSettingStr("ProviderSettings", "DownloadFolder", UserPath("[DrariFen_DataFiles]"));
            plan.SaveSettingStr("ProviderSettings", "InstanceID", id);
            plan.SaveSettingStr("Filter", "ConfigAutoDownloadOption", "DownloadAll");
            plan.SaveSettingStr("Instance", "User Name", share);
            plan.SaveSettingStr("Instance", "Name", "MiviTec.Providers.GoogleDocsProvider");
            plan.SaveSettingStr("Instance", "ID", id);
            plan.SaveSettingStr("Instance", "Default", bool.TrueString);
            plan.SaveSettingStr("Instance", "ProviderTypeID", ProviderTypeId);
            plan.SaveSettingStr("Instance", "NewProvider", bool.TrueString);
        }

        /// <summary>
        /// DefaultRules.xml with its folder tokens resolved, plus the user's rule that leaves out
        /// Files\Private.
        /// </summary>
        private void WriteRules()
        {
            ProcessingRules rules = new ProcessingRules();
            rules.ReadXml(ConfigManager.Instance.PathToConfig(@"config\DefaultRules.xml"));
            foreach (ProcessingRules.PathRow path in rules.Path)
            {
                if (path.Path_text.StartsWith("["))
                    path.Path_text = UserPath(path.Path_text);
            }
            ProcessingRules.ProcessingRuleRow exclude = rules.ProcessingRule.AddProcessingRuleRow(Guid.NewGuid().ToString().ToUpper(),
                true, false, "User", "Private", "Exclude", PlanId.ToString().ToUpper(), null);
            rules.Path.AddPathRow(true, PrivateFolder, true, true, true, true, exclude);
            ProcessingRules.FileTypesRow types = rules.FileTypes.AddFileTypesRow(rules.Filters.AddFiltersRow(exclude));
            rules.Type.AddTypeRow(true, false, "*.*", types);
            rules.AcceptChanges();

            ProcessingRulesManager.PathToRules = ConfigManager.Instance.AppDataPath("Data\\BackupRules.xml");
            ProcessingRulesManager.Instance.SetNewRules(rules);
            ProcessingRulesManager.Instance.SafeSave(ProcessingRulesManager.PathToRules);
            ProcessingRulesManager.Instance.LoadRules();
        }

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static Process StartStore(int port, string data)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Environment.GetEnvironmentVariable("DOCSTORE_EXE") + "\"");
            info.UseShellExecute = false;
            info.EnvironmentVariables["DOCSTORE_PORT"] = port.ToString();
            info.EnvironmentVariables["DOCSTORE_DATA"] = data;
            Process store = Process.Start(info);
            string url = "http://127.0.0.1:" + port + "/";
            WaitFor(delegate
            {
                try
                {
                    using (WebResponse response = WebRequest.Create(url).GetResponse())
                        return true;
                }
                catch (WebException)
                {
                    return false;
                }
            }, "the document store at " + url, 30);
            return store;
        }

        public void Dispose()
        {
            try
            {
                Service.DoOnStop();
                Service.Dispose();
            }
            finally
            {
                if (!mStore.HasExited)
                    mStore.Kill();
                mStore.WaitForExit();
            }
        }
    }

    [CollectionDefinition("Sync")]
    public class SyncCollection : ICollectionFixture<SyncFixture>
    {
    }
}
