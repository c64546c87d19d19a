using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

// Mono 6.8 reads an assembly's dllmap once, on its first P/Invoke; two tests making their first
// native calls at once were seen to miss it (DllNotFoundException: kernel32).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Utility.Tests
{
    /// <summary>
    /// Sets up what the installer leaves behind before ConfigManager first reads it: an install
    /// folder with config\ConfigManager.xml and config\BackMeUp.xml, and the HKLM values naming
    /// them. HOME, the Mono registry and the temp folder are the run's own (see the .csproj).
    /// </summary>
    public class UtilityFixture
    {
        public const string RegistryBase = @"Software\Gartelix\MiviTec";
        public readonly string InstallDir = Path.Combine(Path.GetTempPath(), "install");

        public UtilityFixture()
        {
            Directory.CreateDirectory(Path.Combine(InstallDir, "config"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", "ConfigManager.xml"),
                Path.Combine(InstallDir, "config", "ConfigManager.xml"), true);
            File.WriteAllText(Path.Combine(InstallDir, "config", "BackMeUp.xml"),
                "<settings><section name=\"Update\"><key name=\"UpdateURL\" value=\"http://127.0.0.1:1/update\" /></section>" +
                "<section name=\"Behavior\"><key name=\"EnableBackOff\" value=\"True\" /></section></settings>");
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(RegistryBase))
            {
                key.SetValue("InstallDir", InstallDir);
                key.SetValue("ConfigManagerPath", Path.Combine(InstallDir, "config", "ConfigManager.xml"));
                key.SetValue("ProductVersion", "1.2.3.4");
            }
            Registry.CurrentUser.CreateSubKey(RegistryBase).Close();
        }
    }

    [CollectionDefinition("Utility")]
    public class UtilityCollection : ICollectionFixture<UtilityFixture>
    {
    }
}
