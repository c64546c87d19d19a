/*
 * Drives the running client's windows end to end against ClientFixture's client. Each test finds
 * forms and controls, acts on them, and then polls until the expected window, file or store state
 * appears. The tests rely on what earlier ones leave behind: the password sign-in leads to the
 * dashboard that the OAuth test logs off from, the tray test quits the client, and the last test
 * starts a fresh client process with the account the OAuth test stored. Controls are found by name
 * or text, and private handlers and fields are reached by reflection, so renaming them in the
 * client breaks these tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Windows.Forms;
using DrariFen.Client;
using DrariFen.Client.UI.CustomForms;
using DrariFen.Client.UI.UserControls;
using DrariFen.Utility;
using Xunit;
using static Client.Tests.ClientFixture;

namespace Client.Tests
{
    /// <summary>
    /// The launcher, the start, the sign-in (the password; the OAuth steps after a log off come after
    /// the other tests, which the other files of this class hold) and the tray against the client of
    /// ClientFixture, in the order of the names: the last one quits it.
    /// </summary>
    [Collection("Client")]
    public partial class ClientTests
    {
        /// <summary>
        /// RunToEnd deletes this file before each launch, so finding it afterwards shows it was
        /// written during that run.
        /// </summary>
        private static readonly string RaiseSignal = Path.Combine(Path.GetTempPath(), "Gartelix.MiviTec.Client.lock.raise");

        private readonly ClientFixture mFixture;

        /// <summary>
        /// xUnit builds a new instance for each test, so this wait runs before every one. It
        /// returns once the client has ended or shows either the sign-in screen or the main window.
        /// </summary>
        public ClientTests(ClientFixture fixture)
        {
            mFixture = fixture;
            Until(() => fixture.Ended(0) || SignInScreen() != null || Form<MainFormEx>() != null, "the main window");
        }

        private static AccountRegistrationCtrl SignInScreen()
        {
            MainFormEx main = Form<MainFormEx>();
            // Only a visible AccountRegistrationCtrl counts; the result is null while the main
            // window is missing or shows something else.
            return main == null ? null : All(main).OfType<AccountRegistrationCtrl>().FirstOrDefault(c => c.Visible);
        }

        private static AutoSyncMonitorShell Shell
        {
            // Throws if no AutoSyncMonitorShell is open, because First is used.
            get { return Application.OpenForms.OfType<AutoSyncMonitorShell>().First(); }
        }

        private static StoreClient Store
        {
            // A new client on every read, pointed at the DOCSTORE_URL environment variable and
            // using the same account the tests sign in with.
            get { return new StoreClient(Environment.GetEnvironmentVariable("DOCSTORE_URL"), "alex.doe@mail.example", "secret"); }
        }

        private static DashBoardCtrl Dashboard()
        {
            DashBoardCtrl dashboard = null;
            // Polls until a visible dashboard exists and returns that one.
            Until(() => (dashboard = All(Form<MainFormEx>()).OfType<DashBoardCtrl>().FirstOrDefault(c => c.Visible)) != null, "the dashboard");
            return dashboard;
        }

        private static T Field<T>(object owner, string name)
        {
            return (T)Field(owner, name);
        }

        private static MenuItem TrayItem(string name)
        {
            // Reads the shell's private menu-item field by name; if a field is renamed in
            // AutoSyncMonitorShell, GetField returns null and the GetValue call throws.
            return (MenuItem)typeof(AutoSyncMonitorShell).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Shell);
        }

        /// <summary>Runs the program to its end with this process's environment; the raise signal is deleted first.</summary>
        private static void RunToEnd(string program)
        {
            File.Delete(RaiseSignal);
            // The program must exit within 60000 ms, 60 seconds, or the test fails.
            using (System.Diagnostics.Process process = Mono(program))
                Assert.True(process.WaitForExit(60000), program + " did not end");
        }

        [Fact]
        public void Job04_LauncherTellsTheRunningClientToOpen()
        {
            RunToEnd("JalbeNex.exe");

            // Running the launcher while the client runs must produce the raise signal and leave
            // the client running.
            Until(() => File.Exists(RaiseSignal), "the raise signal");
            Assert.False(mFixture.Ended(0));
        }

        [Fact]
        public void Job05_StartShowsTheSignInScreenAndASecondStartRaisesTheFirst()
        {
            Assert.NotNull(SignInScreen());
            // The tray's Show item must sit in a classic ContextMenu.
            Assert.True(TrayItem("showToolStripMenuItem").Parent.GetType() == typeof(ContextMenu));
            Assert.False(Shell.Visible);

            // Closed to the tray, the sign-in screen comes forward; the shell stays hidden.
            MainFormEx main = Form<MainFormEx>();
            // The main window is hidden first, so the test can show that the second start brings
            // it back.
            On(main, main.Hide);
            RunToEnd("MiviTec.exe");

            Assert.True(File.Exists(RaiseSignal));
            Until(() => main.Visible, "the sign-in screen to come forward");
            Assert.False(Shell.Visible);
            Assert.False(mFixture.Ended(0));
        }

        [Fact]
        public void Job06_WrongPasswordSaysSoAndThePasswordShowsTheDashboard()
        {
            string said = SignIn("alex.doe@mail.example", "wrong");
            Assert.Contains("Incorrect email address or password.", said);
            Assert.NotNull(SignInScreen());

            // A null result means no message box appeared and the sign-in screen went away.
            Assert.Null(SignIn("alex.doe@mail.example", "secret"));
            Until(() => SignInScreen() == null && All(Form<MainFormEx>()).OfType<DashBoardCtrl>().Any(c => c.Visible), "the dashboard");
            Assert.Equal("alex.doe@mail.example", ConfigManager.Instance.PrimaryEmail);

            // The first sign-in offers the initial download choices over the dashboard.
            Until(() => Form<InitialDownloadForm>() != null, "the initial download dialog");
            InitialDownloadForm choices = Form<InitialDownloadForm>();
            // The first sync waits for the choice: nothing is downloaded while it is asked.
            string files = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFiles]"), ConfigManager.Instance.PrimaryEmail);
            // Until must time out here: within its limit of 20, no file may appear in the
            // account's data folder while the dialog is open.
            Assert.Throws<TimeoutException>(() => Until(() => Directory.Exists(files) && Directory.GetFiles(files, "*", SearchOption.AllDirectories).Length > 0, "a download", 20));
            // Pressing OK answers the dialog; the test then only waits for it to close.
            Post(choices, All(choices).OfType<Button>().First(b => b.Name == "mButtonOk").PerformClick);
            Until(() => Form<InitialDownloadForm>() == null, "the initial download dialog to close");
        }

        [Fact]
        public void Last_Job06b_OAuthStepsFromTheSignInScreenShowTheDashboard()
        {
            // The OAuth sign-in is chosen in the settings; log off returns to its screen, where the
            // sign-in knows no user yet, as at a first start.
            ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.BackMeUpXML, "Preferences", "AuthType", "OAuth");
            try
            {
                // Clearing UserEmail makes the OAuth screen start with no known user.
                DrariFen.EvriMex.GoogleDocs.GoogleDocsAuthManager.Instance.UserEmail = string.Empty;
                SignInWithOAuth();
            }
            finally
            {
                // Set back to Default even when the sign-in fails; Last_Job22 sets OAuth again for
                // itself.
                ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.BackMeUpXML, "Preferences", "AuthType", "Default");
            }
            Assert.Equal("alex.doe@mail.example", ConfigManager.Instance.PrimaryEmail);
            Assert.NotEmpty(ConfigManager.Instance.AccessToken);
            // The account's metadata is read and kept for this user, as after a password sign-in.
            string metadata = Field<string>(DrariFen.EvriMex.GoogleDocs.GoogleDocsMetadataManager.Instance, "MetaDataXMLPath");
            Assert.Contains("alex.doe@mail.example", metadata);
            Assert.True(File.Exists(metadata));
        }

        /// <summary>Logs off, then takes the OAuth screen's steps as the user does, the browser's part included.</summary>
        private static void SignInWithOAuth()
        {
            MainFormEx main = Form<MainFormEx>();
            DashBoardCtrl dashboard = All(main).OfType<DashBoardCtrl>().First(c => c.Visible);
            // Calls the dashboard's private log-off menu handler directly, with a null sender, as
            // a menu click would.
            Post(dashboard, () => typeof(DashBoardCtrl).GetMethod("logoutToolStripMenuItem_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dashboard, new object[] { null, EventArgs.Empty }));
            AccountRegistrationCtrl2 screen = null;
            Until(() => (screen = All(main).OfType<AccountRegistrationCtrl2>().FirstOrDefault(c => c.Visible)) != null, "the OAuth sign-in screen");

            Control email = All(screen).First(c => c.Name == "txtEmailAddress");
            On(screen, () =>
            {
                email.Text = "alex.doe@mail.example";
                // Setting Text raises no key event, so OnKeyUp is raised by reflection to make the
                // control handle the address as if it had been typed.
                typeof(Control).GetMethod("OnKeyUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(email, new object[] { new KeyEventArgs(Keys.E) });
            });
            Control signIn = All(screen).First(c => c.Name == "btnSignIn");
            // OnClick is protected, so it is called by reflection; it raises the button's Click
            // event.
            Post(signIn, () => typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(signIn, new object[] { EventArgs.Empty }));
            Until(() => Form<OAuthAuthrorizeForm>() != null, "the authorize form");
            OAuthAuthrorizeForm authorize = Form<OAuthAuthrorizeForm>();
            // The private authorize URL must later appear in the file named by the
            // BROWSER_STANDIN_LOG environment variable, which shows the client launched the
            // browser with it.
            string url = (string)typeof(OAuthAuthrorizeForm).GetField("mAuthorizeUrl", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(authorize);
            Until(() => File.Exists(Environment.GetEnvironmentVariable("BROWSER_STANDIN_LOG")) && File.ReadAllText(Environment.GetEnvironmentVariable("BROWSER_STANDIN_LOG")).Contains(url), "the browser to open " + url);

            // The user's part in the browser: the store's page takes the account and shows the code.
            HttpWebRequest approve = (HttpWebRequest)WebRequest.Create(url);
            // Posts the sign-in form fields as a browser would; %40 is the URL-encoded @ of the
            // address.
            approve.Method = "POST";
            approve.ContentType = "application/x-www-form-urlencoded";
            using (StreamWriter w = new StreamWriter(approve.GetRequestStream()))
                w.Write("Email=alex.doe%40mail.example&Passwd=secret");
            string page;
            using (WebResponse response = approve.GetResponse())
            using (StreamReader r = new StreamReader(response.GetResponseStream()))
                page = r.ReadToEnd();
            // The verifier is the text inside the element with id="verifier"; if nothing matches,
            // the value is empty and the next assertion fails.
            string verifier = Regex.Match(page, "id=\"verifier\">([^<]+)<").Groups[1].Value;
            Assert.NotEmpty(verifier);

            On(authorize, () => All(authorize).First(c => c.Name == "txtVerifier").Text = verifier);
            Post(authorize, All(authorize).OfType<Button>().First(b => b.Text == "OK").PerformClick);
            // Done when a dashboard is visible again and the OAuth screen has been removed from
            // its parent.
            Until(() => All(main).OfType<DashBoardCtrl>().Any(c => c.Visible) && screen.Parent == null, "the dashboard");
        }

        /// <summary>Types the account into the sign-in screen and presses Sign In; returns the text of the message box it shows, if any.</summary>
        private static string SignIn(string email, string password)
        {
            AccountRegistrationCtrl screen = SignInScreen();
            On(screen, () =>
            {
                All(screen).First(c => c.Name == "txtEmailAddress").Text = email;
                All(screen).First(c => c.Name == "txtPassword").Text = password;
            });
            Control signIn = All(screen).First(c => c.Name == "btnSignIn");
            Post(signIn, () => typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(signIn, new object[] { EventArgs.Empty }));
            MessageBoxEx box = null;
            // Either a message box opens, for a refused sign-in, or the sign-in screen goes away.
            Until(() => (box = Form<MessageBoxEx>()) != null || SignInScreen() == null, "the sign-in's end");
            if (box == null)
                return null;
            Control caption = All(box).First(c => c.Name == "mMsgCaption");
            // The caption control's type is not referenced here, so its LabelText is read by
            // reflection.
            string said = (string)caption.GetType().GetProperty("LabelText").GetValue(caption);
            Post(box, box.Close);
            Until(() => Form<MessageBoxEx>() == null, "the message box to close");
            // The refused sign-in empties the password once its message box has closed.
            Until(() => All(screen).First(c => c.Name == "txtPassword").Text.Length == 0, "the password to be emptied");
            return said;
        }

        [Fact]
        public void Last_Job19_TrayMenuAboutAlertsStartAutomaticallyOpenAndQuit()
        {
            // About must open from the tray and close again.
            Post(Shell, TrayItem("showAboutToolStripMenuItem").PerformClick);
            Until(() => Form<AboutMiviTec>() != null, "About");
            Post(Form<AboutMiviTec>(), Form<AboutMiviTec>().Close);
            Until(() => Form<AboutMiviTec>() == null, "About to close");

            MenuItem alerts = TrayItem("mShowDesktopAlertsMenuItem");
            bool alertsWere = alerts.Checked;
            On(Shell, alerts.PerformClick);
            // Each tray toggle flips its check mark and saves the new state; ShowDesktopAlerts
            // holds "True" or "False" as Boolean text.
            Assert.Equal(!alertsWere, alerts.Checked);
            Assert.Equal(alerts.Checked.ToString(), ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.Settings, "Behavior", "ShowDesktopAlerts", ""));

            MenuItem start = TrayItem("mStartAutomaticallyMenuItem");
            bool startWas = start.Checked;
            On(Shell, start.PerformClick);
            Assert.Equal(!startWas, start.Checked);
            // StartAutomatically must follow the menu item's check mark.
            Assert.Equal(start.Checked, ConfigManager.Instance.StartAutomatically);

            MainFormEx main = Form<MainFormEx>();
            On(main, main.Hide);
            // The tray's Show item must bring the hidden main window back.
            Post(Shell, TrayItem("showToolStripMenuItem").PerformClick);
            Until(() => main.Visible, "Open");

            Post(Shell, TrayItem("closeApplicationToolStripMenuItem").PerformClick);
            Until(() => Form<QuitAppForm>() != null, "the quit question");
            QuitAppForm quit = Form<QuitAppForm>();
            Post(quit, All(quit).OfType<Button>().First(b => b.Text == "Yes").PerformClick);
            // Answering Yes must end the client within 60 seconds; the next test starts a new one.
            Assert.True(mFixture.Ended(60000), "the client did not end");
        }

        [Fact]
        public void Last_Job22_FilesAddedAndChangedWhileTheClientWasClosedReachTheStoreAtTheNextStart()
        {
            // The quit client's IPC channels stay open in this process until it ends; the next start opens them.
            foreach (System.Runtime.Remoting.Channels.IChannel channel in System.Runtime.Remoting.Channels.ChannelServices.RegisteredChannels)
                System.Runtime.Remoting.Channels.ChannelServices.UnregisterChannel(channel);
            // The stored account is the last sign-in's, the OAuth one of Last_Job06b (its tokens).
            ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.BackMeUpXML, "Preferences", "AuthType", "OAuth");
            // Local files sit in a folder named by the document id: the changed file is
            // files/<id>/Upload-Local.txt, while the new file goes straight into the folder root.
            string files = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFiles]"), "alex.doe@mail.example");
            string id = Store.Find("Upload-Local.txt").Id;
            File.WriteAllText(Path.Combine(files, id, "Upload-Local.txt"), "changed while closed");
            File.WriteAllText(Path.Combine(files, "Job22 added while closed.txt"), "added while closed");
            // A folder record that cannot be read is passed over: the start goes on and polls the store.
            File.WriteAllText(Path.Combine(string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFolders]"), "alex.doe@mail.example"), "unreadable.gartelix"), "not a record");
            // Put returns the new online document's id, which names its local folder checked
            // below.
            string online = Store.Put("Job22 added online.txt", "added online");
            // Builds today's log file name; {0:%M} and {0:%d} give the month and day without
            // leading zeros.
            string log = Path.Combine(Environment.GetEnvironmentVariable("XDG_DATA_HOME"), "temp", "logs", string.Format("MiviTec.exe.log-{0:yyyy}-{0:%M}-{0:%d}.log", DateTime.Today));
            // The log's current length, so that only what the new start writes is searched.
            long logged = File.Exists(log) ? new FileInfo(log).Length : 0;

            using (System.Diagnostics.Process client = Mono("MiviTec.exe"))
            {
                try
                {
                    // Each effect gets a limit of 120: the added file uploaded, the change
                    // uploaded, and the online file downloaded into its id folder.
                    Until(() => Store.Find("Job22 added while closed.txt") != null, "the added file in the store", 120);
                    Until(() => Store.Content(id) == "changed while closed", "the change in the store", 120);
                    Until(() => File.Exists(Path.Combine(files, online, "Job22 added online.txt")), "the file added online in the local folder", 120);
                    // Opened with ReadWrite and Delete sharing so the running client can keep its
                    // log open.
                    using (FileStream stream = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        stream.Seek(logged, SeekOrigin.Begin);
                        // The text the new start wrote to the log must show that verification
                        // began.
                        Assert.Contains("DoProviderVerify() - Starting verify", reader.ReadToEnd());
                    }
                }
                finally
                {
                    // The client is killed even when an assertion fails, and is given 10 seconds
                    // to exit.
                    client.Kill();
                    client.WaitForExit(10000);
                }
            }
        }
    }
}
