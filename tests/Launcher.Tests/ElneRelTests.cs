/*
 * Runs the updater's Main in this process on an STA thread against an UpdateServer that offers a
 * given version. A WinForms timer on the same thread polls for the update dialog, records its
 * texts and clicks a button, while the test thread waits for Main to end. The tests then check the
 * downloads folder, the installer and browser logs, and the day's log file. The constructor
 * empties these before each test and Dispose clears the Special Handling value one test sets.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DrariFen.Utility;
using Xunit;

namespace Launcher.Tests
{
    /// <summary>
    /// ElneRel as it starts: its Main, run in this process on an STA thread, against the update
    /// server stand-in. When its dialog opens, the test presses one of its buttons.
    /// </summary>
    [Collection("Launcher")]
    public class ElneRelTests : IDisposable
    {
        /// <summary>
        /// Main is a non-public static method, so it is found by reflection through the assembly of
        /// the dialog type.
        /// </summary>
        private static readonly MethodInfo Main = typeof(ElneRel.UpdateClientMessageBox).Assembly
            .GetType("ElneRel.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);

        private readonly LauncherFixture mFixture;
        /// <summary>
        /// Downloaded setup files land here; some tests assert that the folder never comes into
        /// being.
        /// </summary>
        private readonly string mDownloads = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Gartelix", "MiviTec", "temp");
        private readonly string mInstallerLog = Environment.GetEnvironmentVariable("INSTALLER_STANDIN_LOG");
        private readonly string mBrowserLog = Environment.GetEnvironmentVariable("BROWSER_STANDIN_LOG");

        public ElneRelTests(LauncherFixture fixture)
        {
            mFixture = fixture;
            // File.Delete does not throw when the file is missing, so a fresh run needs no check
            // first.
            foreach (string file in new[] { mInstallerLog, mBrowserLog, Log })
                File.Delete(file);
            if (Directory.Exists(mDownloads))
                Directory.Delete(mDownloads, true);
        }

        public void Dispose()
        {
            // Runs after each test, the one that sets Special Handling to "2" included.
            LauncherFixture.SetMachineValue("Special Handling", null);
        }

        private static string Log
        {
            get
            {
                DateTime today = DateTime.Today;
                // Month and day are not zero-padded, so month 3 and day 7 end the name in
                // -3-7.log.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "temp", "logs",
                    "ElneRel.exe.log-" + today.Year + "-" + today.Month + "-" + today.Day + ".log");
            }
        }

        /// <summary>
        /// Runs ElneRel to its end. If its dialog opens, its text is returned and the named button pressed;
        /// null means no dialog opened.
        /// </summary>
        private static string RunElneRel(string button)
        {
            // Written on the updater's thread and read only after Join has returned.
            string dialogText = null;
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                // This timer fires through the message loop of the thread that runs Main, so Tick
                // can touch the dialog's controls.
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
                timer.Tick += delegate
                {
                    Form dialog = Application.OpenForms.OfType<ElneRel.UpdateClientMessageBox>().FirstOrDefault();
                    // Polls every 200 ms until the dialog is shown.
                    if (dialog == null || !dialog.Visible)
                        return;
                    // Stopped first, so that no later tick can press a button a second time.
                    timer.Stop();
                    dialog.Update();
                    // The text has the form "title: description [button1] [button2]", the form the
                    // first test asserts.
                    dialogText = dialog.Text + ": " + dialog.Controls.Find("mUpdateDescLabel", true)[0].Text + " [" +
                        dialog.Controls.Find("button1", true)[0].Text + "] [" + dialog.Controls.Find("button2", true)[0].Text + "]";
                    ((Button)dialog.Controls.Find(button, true)[0]).PerformClick();
                };
                timer.Start();
                try
                {
                    // Main takes no parameters; an exception it throws arrives wrapped in a
                    // TargetInvocationException.
                    Main.Invoke(null, null);
                }
                catch (Exception e)
                {
                    // Kept to be rethrown on the test thread, since an exception on this thread
                    // would not fail the test.
                    error = e;
                }
                timer.Dispose();
            });
            // Windows Forms needs a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(60000), "ElneRel did not end");
            // Each start adds its log file's listener; close it, so the next start opens the file anew.
            foreach (TraceListener listener in Trace.Listeners.OfType<RollingTextWriterTraceListener>().ToList())
            {
                Trace.Listeners.Remove(listener);
                listener.Close();
            }
            // Rethrown only after the listeners are closed, so a failing run does not hold the log
            // file open for the next test.
            if (error != null)
                throw error;
            return dialogText;
        }

        [Fact]
        public void NewerVersionIsDownloadedAndInstallEndsTheClientAndRunsTheInstaller()
        {
            // A copy of /bin/sleep under the client's process name, started with 60 so it is still
            // running when Install is pressed.
            string client = Path.Combine(Path.GetTempPath(), "client", "MiviTec");
            Directory.CreateDirectory(Path.GetDirectoryName(client));
            File.Copy("/bin/sleep", client, true);
            using (new UpdateServer(mFixture, "1.2.0.0"))
            using (Process process = Process.Start(client, "60"))
            {
                string dialog = RunElneRel("button1");

                Assert.Equal("Update available: A new version of Gartelix Connect (1.2.0) is available. Would you like to install it now? [Install Gartelix Connect] [Not Now]", dialog);
                // Pressing Install ends the client process, so it exits within five seconds.
                Assert.True(process.WaitForExit(5000));
            }
            Assert.True(File.Exists(Path.Combine(mDownloads, "SetupStandIn.exe")));
            // Waits for the installer log to hold one line: the name of the downloaded setup file.
            Assert.Equal(new[] { "SetupStandIn.exe" }, Wait.ForLines(mInstallerLog, 1));
            Assert.Contains("The latest update has been successfully installed.", File.ReadAllText(Log));
        }

        [Fact]
        public void NotNowClosesWithoutInstalling()
        {
            using (new UpdateServer(mFixture, "1.0.1.0"))
            {
                // A newer version opens the dialog, and Not Now closes it without running the
                // installer.
                Assert.NotNull(RunElneRel("button2"));
            }
            Assert.False(File.Exists(mInstallerLog));
            Assert.Contains("user click \"Remind me later\" button.", File.ReadAllText(Log));
        }

        [Fact]
        public void SameVersionEndsQuietly()
        {
            using (new UpdateServer(mFixture, "1.0.0.0"))
            {
                // No dialog opens when the server offers the installed version, and nothing is
                // downloaded.
                Assert.Null(RunElneRel("button1"));
            }
            Assert.False(Directory.Exists(mDownloads));
            Assert.Contains("Installed version: 1.0.0.0 Available Version: 1.0.0.0", File.ReadAllText(Log));
        }

        [Fact]
        public void SwitchedOffInTheRegistryItOnlyLogs()
        {
            // With "2" in Special Handling the log shows the check disabled and has no Update URL
            // line, even though a newer version is offered.
            LauncherFixture.SetMachineValue("Special Handling", "2");
            using (new UpdateServer(mFixture, "2.0.0.0"))
            {
                Assert.Null(RunElneRel("button1"));
            }
            string log = File.ReadAllText(Log);
            Assert.Contains("Check for Updates is Disabled.", log);
            Assert.DoesNotContain("Update URL", log);
        }

        [Fact]
        public void WithoutDirectDownloadInstallOpensTheDownloadPage()
        {
            // Direct download is off and a download page is given, so Install opens that page in
            // the browser and downloads nothing.
            using (new UpdateServer(mFixture, "1.1.0.0", "False", "http://www.vendor.example/download.html"))
            {
                Assert.Contains("(1.1.0)", RunElneRel("button1"));
            }
            Assert.Equal(new[] { "http://www.vendor.example/download.html" }, Wait.ForLines(mBrowserLog, 1));
            Assert.False(Directory.Exists(mDownloads));
        }
    }
}
