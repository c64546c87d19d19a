using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DrariFen.Utility;
using Microsoft.Win32;
using Programs.Tests;
using Xunit;

// The tests end processes by name and share the test host's registry: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Launcher.Tests
{
    /// <summary>
    /// What the installer leaves behind, for the in-process runs: an install folder with the shipped
    /// config\ConfigManager.xml and config\BackMeUp.xml, and the HKLM values naming them, with
    /// ProductVersion 1.0.0.0. HOME, the Mono registry and the temp folder are the run's own.
    /// </summary>
    public class LauncherFixture
    {
        public const string RegistryBase = @"Software\Gartelix\MiviTec";
        public readonly string InstallDir = Path.Combine(Path.GetTempPath(), "install");

        public LauncherFixture()
        {
            Directory.CreateDirectory(Path.Combine(InstallDir, "config"));
            foreach (string file in new[] { "ConfigManager.xml", "BackMeUp.xml" })
                File.Copy(Path.Combine(ProgramRunner.InstallDir, "config", file), Path.Combine(InstallDir, "config", file), true);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(RegistryBase))
            {
                key.SetValue("InstallDir", InstallDir);
                key.SetValue("ConfigManagerPath", Path.Combine(InstallDir, "config", "ConfigManager.xml"));
                key.SetValue("ProductVersion", "1.0.0.0");
            }
        }

        public static void SetMachineValue(string name, string value)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(RegistryBase))
            {
                if (value == null) key.DeleteValue(name, false);
                else key.SetValue(name, value);
            }
        }
    }

    [CollectionDefinition("Launcher")]
    public class LauncherCollection : ICollectionFixture<LauncherFixture>
    {
    }

    /// <summary>
    /// The update server stand-in (UpdateServer.exe) on a free port with the given feed, and the
    /// install folder's BackMeUp.xml [Update] UpdateURL pointing at it.
    /// </summary>
    public sealed class UpdateServer : IDisposable
    {
        private readonly Process mProcess;

        public UpdateServer(LauncherFixture fixture, string version, string directDownload = "True", string url = null)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(ProgramRunner.InstallDir, "UpdateServer.exe") + "\"");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.EnvironmentVariables["UPDATESERVER_PORT"] = port.ToString();
            info.EnvironmentVariables["UPDATESERVER_VERSION"] = version;
            info.EnvironmentVariables["UPDATESERVER_DIRECT_DOWNLOAD"] = directDownload;
            info.EnvironmentVariables["UPDATESERVER_URL"] = url ?? string.Empty;
            mProcess = Process.Start(info);
            mProcess.BeginOutputReadLine();
            new Settings("", Path.Combine(fixture.InstallDir, "config", "BackMeUp.xml"))
                .SaveSettingStr("Update", "UpdateURL", "http://127.0.0.1:" + port + "/update");

            for (int i = 0; ; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port)) break;
                }
                catch (SocketException)
                {
                    if (i == 200) throw;
                    Thread.Sleep(100);
                }
            }
        }

        public void Dispose()
        {
            try { mProcess.Kill(); } catch (InvalidOperationException) { }
            mProcess.WaitForExit(5000);
            mProcess.Dispose();
        }
    }

    public static class Wait
    {
        /// <summary>The lines of the file once it holds at least count of them, or what it holds at the timeout.</summary>
        public static List<string> ForLines(string file, int count, int milliseconds = 20000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (true)
            {
                List<string> lines = File.Exists(file) ? new List<string>(File.ReadAllLines(file)) : new List<string>();
                if (lines.Count >= count || watch.ElapsedMilliseconds > milliseconds)
                    return lines;
                Thread.Sleep(100);
            }
        }
    }
}
