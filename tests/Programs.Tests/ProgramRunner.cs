using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Programs.Tests
{
    /// <summary>
    /// Starts a program of the install folder the way its user does here (mono, with the stand-ins of
    /// the README), in a sandbox of its own: HOME, the Mono registry and the browser log live in a
    /// temporary folder.
    /// </summary>
    public sealed class ProgramRunner : IDisposable
    {
        public static readonly string InstallDir = FindInstallDir();

        public readonly string Home = Path.Combine(Path.GetTempPath(), "programs-tests-" + Guid.NewGuid().ToString("N"));
        public readonly Dictionary<string, string> Environment = new Dictionary<string, string>();

        public ProgramRunner()
        {
            Directory.CreateDirectory(Home);
            Environment["HOME"] = Home;
            Environment["XDG_CONFIG_HOME"] = Path.Combine(Home, ".config");
            Environment["XDG_DATA_HOME"] = Path.Combine(Home, ".local", "share");
            Environment["MONO_REGISTRY_PATH"] = Path.Combine(Home, "registry");
            Environment["MONO_IOMAP"] = "all";
            Environment["LD_PRELOAD"] = Path.Combine(InstallDir, "libbrowser.so");
            Environment["BROWSER_STANDIN_LOG"] = BrowserLog;
        }

        public string BrowserLog { get { return Path.Combine(Home, "browser.log"); } }

        public string AppData { get { return Environment["XDG_CONFIG_HOME"]; } }

        public string LocalAppData { get { return Environment["XDG_DATA_HOME"]; } }

        /// <summary>Runs the program to its end and returns what it printed.</summary>
        public string Run(string program, params string[] args)
        {
            // The output goes to a file: a program it starts (the shell stand-in) may keep running
            // with the same output, so a pipe would not end with the program.
            string output = Path.Combine(Home, "output.txt");
            ProcessStartInfo info = new ProcessStartInfo("/bin/sh",
                "-c \"exec mono \\\"$0\\\" \\\"$@\\\" > \\\"$RUN_OUTPUT\\\"\" \"" + Path.Combine(InstallDir, program) + "\" " + string.Join(" ", args));
            info.UseShellExecute = false;
            info.WorkingDirectory = InstallDir;
            info.EnvironmentVariables["RUN_OUTPUT"] = output;
            foreach (KeyValuePair<string, string> pair in Environment)
            {
                if (pair.Value == null) info.EnvironmentVariables.Remove(pair.Key);
                else info.EnvironmentVariables[pair.Key] = pair.Value;
            }
            using (Process process = Process.Start(info))
            {
                if (!process.WaitForExit(60000)) throw new TimeoutException(program + " did not end");
            }
            return File.ReadAllText(output);
        }

        /// <summary>The text of the program's log, written through DBG under LocalAppData\temp\logs.</summary>
        public string Log(string name)
        {
            string file = Path.Combine(LocalAppData, "temp", "logs", name + "-" + DateTime.Today.Year + "-" + DateTime.Today.Month + "-" + DateTime.Today.Day + ".log");
            return File.Exists(file) ? File.ReadAllText(file) : string.Empty;
        }

        public void Dispose()
        {
            try { Directory.Delete(Home, true); } catch (IOException) { }
        }

        private static string FindInstallDir()
        {
            // tests/Programs.Tests/bin/<Configuration>/net48 -> <root>/bin/<Configuration>
            DirectoryInfo output = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            string configuration = output.Parent.Name;
            DirectoryInfo root = output;
            while (!File.Exists(Path.Combine(root.FullName, "MiviTec.sln"))) root = root.Parent;
            return Path.Combine(root.FullName, "bin", configuration);
        }
    }
}
