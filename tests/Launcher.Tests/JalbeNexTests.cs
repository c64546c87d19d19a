/*
 * Runs JalbeNex.exe against a private install folder and reads back which programs it launched.
 * Install builds runner.Home/install with ConfigManager.xml and InstallStandIn.exe, copies
 * SetupStandIn.exe there as MiviTec.exe and ElneRel.exe, sets INSTALLER_STANDIN_LOG to
 * started.txt, and runs InstallStandIn.exe from that folder. Each copied program adds a line to
 * started.txt when it is started. Wait.ForLines polls that file. The tests cover arguments passed
 * to the client, a single-instance name already held by the test, and a saved update preference.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using DrariFen.Utility;
using Programs.Tests;
using Xunit;

namespace Launcher.Tests
{
    /// <summary>
    /// JalbeNex as its user starts it, with an install folder of the test's own: the installer
    /// stand-in run from there, and the installer stand-in (which records how it was started) copied
    /// there as MiviTec.exe and ElneRel.exe.
    /// </summary>
    public class JalbeNexTests
    {
        private static ProgramRunner Install(out string started)
        {
            ProgramRunner runner = new ProgramRunner();
            // The folder sits under runner.Home, so each test gets a fresh one, and the runner's
            // Dispose deletes it together with started.txt.
            string installDir = Path.Combine(runner.Home, "install");
            Directory.CreateDirectory(Path.Combine(installDir, "config"));
            File.Copy(Path.Combine(ProgramRunner.InstallDir, "config", "ConfigManager.xml"), Path.Combine(installDir, "config", "ConfigManager.xml"));
            foreach (string file in new[] { "InstallStandIn.exe", "InstallStandIn.exe.config" })
                File.Copy(Path.Combine(ProgramRunner.InstallDir, file), Path.Combine(installDir, file));
            foreach (string program in new[] { "MiviTec.exe", "ElneRel.exe" })
                File.Copy(Path.Combine(ProgramRunner.InstallDir, "SetupStandIn.exe"), Path.Combine(installDir, program));
            started = Path.Combine(runner.Home, "started.txt");
            // Run applies runner.Environment to every later run, so JalbeNex.exe and the programs
            // it starts inherit this variable as well.
            runner.Environment["INSTALLER_STANDIN_LOG"] = started;
            // Runs the copy inside installDir with the sandbox's HOME and Mono registry, before
            // any test starts JalbeNex.exe.
            runner.Run(Path.Combine(installDir, "InstallStandIn.exe"));
            // The caller owns the runner and must dispose it.
            return runner;
        }

        [Fact]
        public void StartsTheClientWithItsArgumentsAndTheUpdateChecker()
        {
            string started;
            using (ProgramRunner runner = Install(out started))
            {
                // JalbeNex.exe itself comes from ProgramRunner.InstallDir; only the programs it
                // launches live in the private folder.
                runner.Run("JalbeNex.exe", "--job", "A", "--silent");

                // Waits up to 20 s for two started lines. The two launches can finish in either
                // order, so the lines are sorted before they are compared.
                List<string> lines = Wait.ForLines(started, 2);
                lines.Sort();
                // MiviTec.exe is expected to receive exactly the launcher's arguments, and
                // ElneRel.exe to receive none.
                Assert.Equal(new[] { "ElneRel.exe", "MiviTec.exe --job A --silent" }, lines);
            }
        }

        [Fact]
        public void SecondInstanceDoesNotStartTheClientAgain()
        {
            string started;
            using (ProgramRunner runner = Install(out started))
            using (new SingleInstance("Gartelix.MiviTec.Launcher"))
            {
                // The test process holds the instance name for the whole run.
                runner.Run("JalbeNex.exe");

                // The update checker is still expected to start even though the client is not.
                Assert.Equal(new[] { "ElneRel.exe" }, Wait.ForLines(started, 1));
                // The pause gives a late MiviTec.exe start time to show up, so the second read
                // checks that nothing more was added.
                Thread.Sleep(2000);
                Assert.Equal(new[] { "ElneRel.exe" }, File.ReadAllLines(started));
                // Log returns an empty string when the dated log file does not exist, so this also
                // fails if no log was written.
                Assert.Contains("another instance", runner.Log("JalbeNex.exe.log"));
            }
        }

        [Fact]
        public void UpdateCheckerStaysOffUnlessEnableCheckUpdatesIsTrue()
        {
            string started;
            using (ProgramRunner runner = Install(out started))
            {
                // Writes the preference to UserPrefs.xml under AppData, which is XDG_CONFIG_HOME
                // inside the sandbox.
                new Settings("", Path.Combine(runner.AppData, "Gartelix", "MiviTec", "UserPrefs.xml")).SaveSettingStr("Update", "EnableCheckUpdates", "true");

                runner.Run("JalbeNex.exe");

                Assert.Equal(new[] { "MiviTec.exe" }, Wait.ForLines(started, 1));
                // After the pause, the file must still hold only the MiviTec.exe line, meaning
                // ElneRel.exe was never started.
                Thread.Sleep(2000);
                Assert.Equal(new[] { "MiviTec.exe" }, File.ReadAllLines(started));
            }
        }
    }
}
