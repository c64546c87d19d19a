using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

// One test at a time: Mono 6.8 was seen to miss an assembly's dllmap when two tests make its first native calls at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Engine.Tests
{
    /// <summary>
    /// What the installer leaves behind, before ConfigManager first reads it: an install folder
    /// holding the engine's config files as the build ships them, and the HKLM values naming it.
    /// HOME, the Mono registry, the temp folder and SystemRoot are the run's own (see the .csproj).
    /// Files the tests work on go under HOME, not the temp folder, which the blacklist leaves out.
    /// </summary>
    public class EngineFixture
    {
        public const string RegistryBase = @"Software\Gartelix\MiviTec";
        public readonly string InstallDir = Path.Combine(Path.GetTempPath(), "install");

        public EngineFixture()
        {
            Directory.CreateDirectory(Path.Combine(InstallDir, "config"));
            foreach (string file in new string[] { "ConfigManager.xml", "BackMeUp.xml", "ErrorDescriptions.xml", "Applications.xml" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", file), Path.Combine(InstallDir, "config", file), true);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(RegistryBase))
            {
                key.SetValue("InstallDir", InstallDir);
                key.SetValue("ConfigManagerPath", Path.Combine(InstallDir, "config", "ConfigManager.xml"));
            }
            Registry.CurrentUser.CreateSubKey(RegistryBase).Close();
        }

        /// <summary>
        /// A new empty folder under HOME.
        /// </summary>
        public static string NewFolder()
        {
            string folder = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "work", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }

    [CollectionDefinition("Engine")]
    public class EngineCollection : ICollectionFixture<EngineFixture>
    {
    }
}
