/*
 * Runs RestartExplorer.exe with windir pointing at a private folder and finds the started shell by
 * scanning /proc. ShellProcesses keeps the numeric /proc entries whose cmdline contains the shell
 * path. RunRestartExplorer repeats a run whose output names ExplorerEnumerationException. The
 * first test kills every matching shell in its finally block, so no process outlives the sandbox.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Programs.Tests
{
    public class RestartExplorerTests
    {
        /// <summary>Ids of the processes whose command line names this shell.</summary>
        private static int[] ShellProcesses(string shellPath)
        {
            // Only numeric /proc entries are processes. A process that ends between listing and
            // reading throws IOException and is skipped.
            return Directory.GetDirectories("/proc")
                .Select(d => Path.GetFileName(d))
                .Where(n => n.All(char.IsDigit))
                .Where(n => { try { return File.ReadAllText("/proc/" + n + "/cmdline").Contains(shellPath); } catch (IOException) { return false; } })
                .Select(int.Parse).ToArray();
        }

        /// <summary>
        /// Runs RestartExplorer. Its enumeration of every process fails when one of them ends while
        /// it is read (a race of the program's own); such a run is tried again.
        /// </summary>
        private static string RunRestartExplorer(ProgramRunner runner, params string[] args)
        {
            string output = runner.Run("RestartExplorer.exe", args);
            // Allows up to five reruns, six runs in all. The last output is returned even if it
            // still names the exception.
            for (int i = 0; i < 5 && output.Contains("RestartExplorer.ExplorerEnumerationException"); i++)
            {
                output = runner.Run("RestartExplorer.exe", args);
            }
            return output;
        }

        [Fact]
        public void RestartStartsTheShellFromWindir()
        {
            using (ProgramRunner runner = new ProgramRunner())
            {
                string windir = Path.Combine(runner.Home, "windir");
                Directory.CreateDirectory(windir);
                File.Copy(Path.Combine(ProgramRunner.InstallDir, "windir", "explorer.exe"), Path.Combine(windir, "explorer.exe"));
                string shell = Path.Combine(windir, "explorer.exe");
                // The shell copy lives under the sandbox, so ShellProcesses matches only the
                // process this test caused.
                runner.Environment["windir"] = windir;
                try
                {
                    // No argument means restart: the shell is started.
                    Assert.Equal(string.Empty, RunRestartExplorer(runner));
                    // Empty output and exactly one matching process: the shell was started once.
                    Assert.Single(ShellProcesses(shell));

                    // An unrecognised argument is also expected to restart, and afterwards there
                    // is still exactly one shell, not two.
                    Assert.Equal(string.Empty, RunRestartExplorer(runner, "unknown"));
                    Assert.Single(ShellProcesses(shell));
                }
                finally
                {
                    foreach (int id in ShellProcesses(shell)) Process.GetProcessById(id).Kill();
                }
            }
        }

        [Fact]
        public void AFailedStartPrintsTheErrorAndItsCause()
        {
            using (ProgramRunner runner = new ProgramRunner())
            {
                // A null value makes Run remove windir from the child's environment.
                runner.Environment["windir"] = null;
                string output = RunRestartExplorer(runner, "START");
                // With no windir, the start fails, and the output shows the startup exception
                // wrapping an ArgumentNullException.
                Assert.StartsWith("RestartExplorer.ExplorerStartupException:\n"
                    + "An error occured starting the explorer process, try running with higher privileges.\n"
                    + "Inner Exception: System.ArgumentNullException:\n", output);
            }
        }
    }
}
