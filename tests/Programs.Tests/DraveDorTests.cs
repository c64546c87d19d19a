/*
 * Runs DraveDor.exe with its switches inside a fresh ProgramRunner sandbox and checks the effects.
 * The tests look at a running process, folders under AppData, the browser log and
 * DraveDor.exe.log. --k is expected to end a process named MiviTec. --r is expected to remove
 * AppData/Gartelix/MiviTec, and the Gartelix folder only when nothing else is left in it. --l and
 * --u open pages, which libbrowser.so (preloaded by the runner) records in BrowserLog.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Programs.Tests
{
    public class DraveDorTests
    {
        [Fact]
        public void QuitEndsTheClientProcesses()
        {
            using (ProgramRunner runner = new ProgramRunner())
            {
                // A process named as MonitorShellWindow names the client.
                string client = Path.Combine(runner.Home, "MiviTec");
                // A copy of /bin/sleep carries the client's process name.
                File.Copy("/bin/sleep", client);
                // The copy is made executable so Process.Start can run it directly.
                Process.Start("chmod", "+x \"" + client + "\"").WaitForExit();
                // Sleeping 60 s outlasts the 5 s wait below, so the assertion only passes if
                // DraveDor ends the process.
                using (Process process = Process.Start(client, "60"))
                {
                    runner.Run("DraveDor.exe", "--k");
                    Assert.True(process.WaitForExit(5000));
                }
                Assert.Contains("Quit Gartelix Connect processes.", runner.Log("DraveDor.exe.log"));
            }
        }

        [Fact]
        public void RemoveDeletesTheProductDataAndTheEmptyVendorFolder()
        {
            using (ProgramRunner runner = new ProgramRunner())
            {
                string vendor = Path.Combine(runner.AppData, "Gartelix");
                Directory.CreateDirectory(Path.Combine(vendor, "MiviTec", "Data"));
                // A file inside the data folder means the removal has to delete a non-empty tree.
                File.WriteAllText(Path.Combine(vendor, "MiviTec", "Data", "BackupRules.xml"), "<rules/>");

                runner.Run("DraveDor.exe", "--r");

                // With MiviTec gone, Gartelix is empty, so it is removed as well.
                Assert.False(Directory.Exists(vendor));
                // The logged path joins AppData (XDG_CONFIG_HOME) with backslash separators.
                Assert.Contains("Remove \"" + runner.AppData + "\\Gartelix\\MiviTec\" folder.", runner.Log("DraveDor.exe.log"));
            }
        }

        [Fact]
        public void RemoveKeepsTheVendorFolderWhileOtherProductsUseIt()
        {
            using (ProgramRunner runner = new ProgramRunner())
            {
                string vendor = Path.Combine(runner.AppData, "Gartelix");
                Directory.CreateDirectory(Path.Combine(vendor, "MiviTec"));
                // A sibling product folder keeps Gartelix non-empty.
                Directory.CreateDirectory(Path.Combine(vendor, "Other"));

                runner.Run("DraveDor.exe", "--r");

                Assert.False(Directory.Exists(Path.Combine(vendor, "MiviTec")));
                Assert.True(Directory.Exists(Path.Combine(vendor, "Other")));
            }
        }

        [Fact]
        public void SurveyAndUserGuideOpenInTheBrowser()
        {
            using (ProgramRunner runner = new ProgramRunner())
            {
                // Without the installer's value there is no survey page to open: the failure is logged.
                runner.Run("DraveDor.exe", "--l");
                // No browser log file means no page was opened.
                Assert.False(File.Exists(runner.BrowserLog));
                Assert.Contains("E: ", runner.Log("DraveDor.exe.log"));

                // Running InstallStandIn.exe in the same sandbox supplies the value the first run
                // lacked.
                runner.Run("InstallStandIn.exe");
                runner.Run("DraveDor.exe", "--l");
                runner.Run("DraveDor.exe", "--u");

                // The line order shows the --l page was opened first and the --u page second.
                Assert.Equal(new[] { "http://www.vendor.example/uninstallsurvey.html", "http://www.vendor.example/shareuserguide/userguidep1.html" },
                    File.ReadAllLines(runner.BrowserLog));
                Assert.Contains("Launch user guide page.", runner.Log("DraveDor.exe.log"));
            }
        }
    }
}
