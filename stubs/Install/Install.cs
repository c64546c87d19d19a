// Stand-in for the product's Windows installer, which this machine cannot run: it sets up what the
// installer would have left behind (the registry values under Gartelix.RegistryBase), with this
// program's own folder as the install folder. Mono keeps HKLM and HKU under $MONO_REGISTRY_PATH
// (default /etc/mono/registry) and HKCU under $HOME/.mono/registry.
using System;
using System.Configuration;
using System.IO;
using Microsoft.Win32;

namespace InstallStandIn
{
    static class Program
    {
        static void Main()
        {
            string installDir = AppDomain.CurrentDomain.BaseDirectory;
            string registryBase = ConfigurationManager.AppSettings["Gartelix.RegistryBase"];

            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(registryBase))
            {
                key.SetValue("InstallDir", installDir);
                key.SetValue("ConfigManagerPath", Path.Combine(Path.Combine(installDir, "config"), "ConfigManager.xml"));
                key.SetValue("ProductVersion", ConfigurationManager.AppSettings["ProductVersion"]);
            }
            using (RegistryKey key = Registry.Users.CreateSubKey(@".DEFAULT\" + registryBase))
            {
                key.SetValue("uninstallUrl", ConfigurationManager.AppSettings["UninstallUrl"]);
            }
            Console.WriteLine("Installed in " + installDir);
        }
    }
}
