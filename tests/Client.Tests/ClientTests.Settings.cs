/*
 * Drives the client's dialogs from the dashboard's menus and checks what they save, show and send.
 * ClickMenu posts a menu handler without waiting, because each handler opens a dialog. Opened then
 * polls until that form appears, and Press clicks a button and waits for the form to hide. Saved
 * values are read back from the user config through Setting and compared with the controls. Tests
 * that sign out end signed in again, and Job20 runs a local update server process and kills it in
 * a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DrariFen.Client;
using DrariFen.Client.UI;
using DrariFen.Client.UI.CustomForms;
using DrariFen.Client.UI.UserControls;
using DrariFen.Utility;
using Microsoft.Win32;
using Xunit;
using static Client.Tests.ClientFixture;

namespace Client.Tests
{
    /// <summary>
    /// Preferences, account details, registration, help and log off, from the dashboard's menus.
    /// </summary>
    public partial class ClientTests
    {
        /// <summary>Runs the dashboard menu item's click handler on its thread, without waiting (it opens a dialog).</summary>
        private static void ClickMenu(string handler)
        {
            DashBoardCtrl dashboard = Dashboard();
            // Handlers are private methods found by name and called with a null sender and empty
            // arguments. Post returns before the dialog closes, so the test thread stays free to
            // drive the dialog.
            Post(dashboard, () => typeof(DashBoardCtrl).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dashboard, new object[] { null, EventArgs.Empty }));
        }

        private static T Opened<T>() where T : Form
        {
            T form = null;
            // The assignment inside the condition keeps the form that satisfied the wait, and that
            // form is the one returned.
            Until(() => (form = Form<T>()) != null, typeof(T).Name);
            return form;
        }

        private static void Press(Form form, string buttonName)
        {
            // A button is matched by Name or by Text, and the first match wins.
            Post(form, All(form).OfType<Button>().First(b => b.Name == buttonName || b.Text == buttonName).PerformClick);
            // Waiting for the form to hide confirms that the click closed it rather than being
            // refused.
            Until(() => !form.Visible, buttonName + " to close " + form.GetType().Name);
        }

        private static string Setting(string key, string fallback)
        {
            // Reads a key from the Setting section of the user config, passing fallback to
            // GetSettingStr.
            return ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.USER_CONFIG, "Setting", key, fallback);
        }

        [Fact]
        public void Job17_PreferencesShowTheSettingsAndAChangeIsSavedAndApplied()
        {
            // When the setting has never been saved, the zone is taken as shown.
            bool zoneShown = Setting("ShowDragAndDropZone", "True") == "True";
            ClickMenu("preferencesToolStripMenuItem_Click");
            PreferencesForm preferences = Opened<PreferencesForm>();
            CheckBox zone = Field<CheckBox>(preferences, "showDragAndDropCheckBox");
            Assert.Equal(zoneShown, zone.Checked);
            // The combo's index is compared as text with the saved index, and 1 is used when
            // nothing is saved.
            Assert.Equal(Setting("InitialDownloadIndex", "1"), Field<ComboBox>(preferences, "downloadComboBox").SelectedIndex.ToString());
            // Flipping the current value changes the setting whichever way it starts.
            On(preferences, () => zone.Checked = !zoneShown);
            Press(preferences, "mButtonOk");
            Assert.Equal((!zoneShown).ToString(), Setting("ShowDragAndDropZone", ""));
            // The change must also reach the running dashboard's panel, not only the config file.
            Assert.Equal(!zoneShown, Field<Panel>(Dashboard(), "mDragAndDropPanel").Visible);
            // A dashboard built anew, as at the next start, has the zone as saved.
            bool zoneBuilt = zoneShown;
            // A new DashBoardCtrl is built on the dashboard's thread and disposed at once. Its
            // splitter's Enabled state must follow the saved setting.
            On(Dashboard(), () => { using (DashBoardCtrl built = new DashBoardCtrl()) zoneBuilt = Field<Splitter>(built, "splitter4").Enabled; });
            Assert.Equal(!zoneShown, zoneBuilt);

            // Advanced: the data location the client resolves its folders under.
            string chosen = Path.Combine(Path.GetTempPath(), "chosen-location");
            // The chosen folder is created first so that the browser's selected path exists.
            Directory.CreateDirectory(chosen);
            ClickMenu("advancedPreferencesToolStripMenuItem_Click");
            AdvancedPreferences advanced = Opened<AdvancedPreferences>();
            CheckBox useDefault = Field<CheckBox>(advanced, "useAppDataLocation");
            Assert.True(useDefault.Checked);
            On(advanced, () =>
            {
                useDefault.Checked = false;
                // SelectedPath is set directly instead of browsing.
                Field<FolderBrowserDialog>(advanced, "folderBrowseDialog").SelectedPath = chosen;
            });
            Press(advanced, "mButtonOk");
            Assert.Equal("False", Setting("UseAppDataLocation", ""));
            // The app-data folder now resolves to the chosen path.
            Assert.Equal(chosen, SpecialPaths.GetAppDataFolder());

            ClickMenu("advancedPreferencesToolStripMenuItem_Click");
            advanced = Opened<AdvancedPreferences>();
            Assert.False(Field<CheckBox>(advanced, "useAppDataLocation").Checked);
            // Turning the default back on restores the system ApplicationData folder, which the
            // last assertion checks.
            On(advanced, () => Field<CheckBox>(advanced, "useAppDataLocation").Checked = true);
            Press(advanced, "mButtonOk");
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), SpecialPaths.GetAppDataFolder());
        }

        [Fact]
        public void Job18_AccountDetailsShowTheAccountItsQuotaAndPlanFromTheStore()
        {
            ClickMenu("accountToolStripMenuItem_Click");
            AccountDetailsForm details = Opened<AccountDetailsForm>();
            // text reads part i of an EmbosedLabel's LabelTextList. The checks use part 0 for
            // storage and email, and part 1 for the upload and status values.
            Func<string, int, string> text = (label, i) => Field<EmbosedLabel>(details, label).LabelTextList[i].LabelText;
            // The quota arrives from the store after the form opens, so the test waits for it
            // before reading the other labels.
            Until(() => text("labelStorageUsage", 0).Contains("of your 1 GB"), "the store's quota");
            Assert.Equal("alex.doe@mail.example", text("mEmailLabel", 0));
            Assert.Equal("YES", text("lblUploadAnyFile", 1));
            Assert.Equal("Trial", text("labelAccountStatus", 1));
            Press(details, "btnOK");
        }

        [Fact]
        public void Job18a_RegistrationSendsTheCodeToTheLicenceCheckWhichRefusesItAndTheTrialStays()
        {
            TopNavigationCtrl top = Field<TopNavigationCtrl>(Dashboard(), "topNavigationCtrl1");
            // The top bar starts in the booted-trial state and must still be in it after the
            // refused key.
            Assert.Equal(TopNavigationCtrl.StatusImage.BootedTrial, top.Status);
            // The trial message stands clear of the search box and its buttons, which lie over the top bar.
            LinkLabel link = Field<LinkLabel>(top, "mStatusLink");
            System.Drawing.Rectangle message = link.Bounds;
            // Offsetting by the top bar's location puts the link's bounds in the dashboard's
            // coordinates, where the search controls' bounds are measured.
            message.Offset(top.Location);
            foreach (string name in new[] { "txtSearch", "btnSearchMenu", "btnSearchBusy" })
                Assert.False(message.IntersectsWith(Field<Control>(Dashboard(), name).Bounds), name);
            // ... and is drawn: pixels of the link's colour, or of its text colour where no page is given.
            int painted = 0;
            On(link, () =>
            {
                // With an empty LinkArea the text is drawn in ForeColor, otherwise in LinkColor.
                // Only pixels of exactly that ARGB value are counted.
                int colour = (link.LinkArea.Length > 0 ? link.LinkColor : link.ForeColor).ToArgb();
                using (var image = new System.Drawing.Bitmap(link.Width, link.Height))
                {
                    // DrawToBitmap renders the link off screen, so the count does not depend on
                    // where the window is.
                    link.DrawToBitmap(image, new System.Drawing.Rectangle(0, 0, link.Width, link.Height));
                    for (int x = 0; x < image.Width; x++)
                        for (int y = 0; y < image.Height; y++)
                            if (image.GetPixel(x, y).ToArgb() == colour)
                                painted++;
                }
            });
            Assert.True(painted > 0, "no pixel of the trial message is drawn");

            ClickMenu("registrationToolStripMenuItem_Click");
            RegistrationForm registration = Opened<RegistrationForm>();
            On(registration, () => Field<TextBox>(registration, "LicenseKeyTextBox").Text = "ABCD-1234-EFGH-5678");
            // The click is posted because the refusal opens a message box.
            Post(registration, Field<Button>(registration, "btnShare").PerformClick);
            MessageBoxEx box = Opened<MessageBoxEx>();
            Control caption = All(box).First(c => c.Name == "mMsgCaption");
            // The caption control is found by name, and its LabelText is read through reflection.
            Assert.Equal("Invalid Product Key", (string)caption.GetType().GetProperty("LabelText").GetValue(caption));
            Post(box, box.Close);
            Until(() => Form<MessageBoxEx>() == null, "the refusal to close");
            // The registration form stays open after the refusal.
            Assert.True(registration.Visible);
            Assert.Equal(ConnectLicenseManager.Status.InvalidKey, ConnectLicenseManager.Instance.StatusCode);

            Press(registration, "btnCancel");
            // Cancel leaves no product key saved and the trial status unchanged.
            Assert.Equal(string.Empty, ConfigManager.Instance.ProductKey);
            Assert.Equal(TopNavigationCtrl.StatusImage.BootedTrial, top.Status);
        }

        [Fact]
        public void Job18b_AfterTheTrialSignInSaysItIsOverAndAMadeUpCodeLeavesTheUserExpired()
        {
            string firstChecks = Path.Combine(LicenseData, "FirstChecks.txt");
            // The line holds the escaped email, a semicolon and a sortable timestamp 31 days back,
            // so the first check looks old enough for sign-in to report the trial over.
            File.WriteAllText(firstChecks, Uri.EscapeDataString("alex.doe@mail.example") + ";" + DateTime.Now.AddDays(-31).ToString("s") + "\n");
            ClickMenu("logoutToolStripMenuItem_Click");
            Until(() => SignInScreen() != null, "the sign-in screen");
            // SignIn gives null on success here, and the trial form opens afterwards.
            Assert.Null(SignIn("alex.doe@mail.example", "secret"));
            TrialUserForm trial = Opened<TrialUserForm>();
            Assert.Equal("Your trial period is over", trial.Title);

            Post(trial, All(trial).OfType<Button>().First(b => b.Text == "Enter Code").PerformClick);
            RegistrationForm registration = Opened<RegistrationForm>();
            On(registration, () => Field<TextBox>(registration, "LicenseKeyTextBox").Text = "MADE-UP0-CODE-0000&User=y");
            Post(registration, Field<Button>(registration, "btnShare").PerformClick);
            MessageBoxEx box = Opened<MessageBoxEx>();
            Post(box, box.Close);
            Until(() => Form<MessageBoxEx>() == null, "the refusal to close");
            // The window button keeps the refused code; the next check sends it, with the second User it carries, and the answer stays Expired.
            Post(registration, registration.Close);
            Until(() => !registration.Visible, "the registration form to close");
            // Closing by the window, unlike Cancel in Job18a, leaves the refused key saved exactly
            // as typed.
            Assert.Equal("MADE-UP0-CODE-0000&User=y", ConfigManager.Instance.ProductKey);
            // The check is run directly for the primary account to see the answer for the saved
            // key.
            ConnectLicenseManager.Instance.CheckLicense(ConfigManager.Instance.PrimaryEmail);
            Assert.Equal(ConnectLicenseManager.Status.EXPIRED, ConnectLicenseManager.Instance.StatusCode);
            Assert.True(trial.Visible);

            // Clearing the key and deleting the first-check file restore the state the other tests
            // assume before signing in again.
            ConfigManager.Instance.ProductKey = "";
            File.Delete(firstChecks);
            Press(trial, "Log Out");
            Until(() => SignInScreen() != null, "the sign-in screen");
            Assert.Null(SignIn("alex.doe@mail.example", "secret"));
            // The test ends with the dashboard back.
            Dashboard();
        }

        [Fact]
        public void Job20_HelpChecksForUpdatesSendsFeedbackAndOpensTheLogsAndHelpPages()
        {
            string browserLog = Environment.GetEnvironmentVariable("BROWSER_STANDIN_LOG");
            // opened returns the browser log's text, or an empty string before the log exists.
            Func<string> opened = () => File.Exists(browserLog) ? File.ReadAllText(browserLog) : string.Empty;

            // Check for Updates asks the update server stand-in, which offers a newer version.
            int port = FreePort();
            string reports = Path.Combine(Path.GetTempPath(), "feedback");
            // The server process gets its port, the version it offers and the folder for received
            // feedback as settings; the offer must then name 99.0.
            using (System.Diagnostics.Process server = Mono("UpdateServer.exe", "UPDATESERVER_PORT=" + port, "UPDATESERVER_VERSION=99.0.0.0", "UPDATESERVER_FEEDBACK=" + reports))
            {
                try
                {
                    // Polls with a TCP connect until the server accepts, because a started process
                    // may not be listening yet.
                    Until(() => { try { using (new System.Net.Sockets.TcpClient("127.0.0.1", port)) return true; } catch (System.Net.Sockets.SocketException) { return false; } }, "the update server");
                    // The update URL is set only after the server is up, and it points at the
                    // server's /update path.
                    ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.BackMeUpXML, "Update", "UpdateURL", "http://127.0.0.1:" + port + "/update");
                    ClickMenu("toolStripMenuItem2_Click");
                    UpdateClientMessageBox offer = Opened<UpdateClientMessageBox>();
                    Assert.Contains("99.0", offer.MessageText);
                    Press(offer, "Download");
                    Until(() => opened().Contains("http://127.0.0.1:" + port + "/download/SetupStandIn.exe"), "the download page");

                    // Send Feedback posts the report to the feedback server (the same stand-in).
                    ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.BackMeUpXML, "Feedback", "ServerUrl", "http://127.0.0.1:" + port + "/feedback");
                    SendFeedback("feedback sent");
                    Form thanks = null;
                    Until(() => (thanks = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Text == "Thank You")) != null, "the thanks");
                    Post(thanks, thanks.Close);
                    // The shell's mFeedbackForm field going null marks the end of the feedback
                    // flow.
                    Until(() => Field<object>(Shell, "mFeedbackForm") == null, "the feedback to end");
                    // Single requires exactly one report in the feedback folder.
                    Assert.Contains("feedback sent", File.ReadAllText(Directory.GetFiles(reports).Single()));
                }
                finally
                {
                    // Kill in finally stops the server even when a wait times out, so the process
                    // does not outlive the test.
                    server.Kill();
                }
            }

            // With the feedback server gone, a sent report is kept, compressed, beside the account's data, and the user is told.
            SendFeedback("feedback kept");
            Form notice = null;
            Until(() => (notice = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Text == "Feedback Not Sent")) != null, "the feedback notice");
            Post(notice, notice.Close);
            // The kept report is found by its file-name pattern in the account's app-data folder.
            Assert.NotEmpty(Directory.GetFiles(ConfigManager.Instance.AppDataPath(null), "logs-*.log.bzip"));

            // The logs folder opens in the file manager (the shell's opener, here a script that records it).
            string shellLog = Path.Combine(Path.GetTempPath(), "shell-open.log");
            string opener = Path.Combine(Path.GetTempPath(), "shell-open.sh");
            File.WriteAllText(opener, "#!/bin/sh\necho \"$1\" >> " + shellLog + "\n");
            System.Diagnostics.Process.Start("chmod", "+x " + opener).WaitForExit();
            Environment.SetEnvironmentVariable("WINDOWS_SHELL_OPEN", opener);
            ClickMenu("showLogToolStripMenuItem_Click");
            // The log's text, trimmed of its newline, is the folder that was opened, and it must
            // contain the client's log files.
            Until(() => File.Exists(shellLog) && Directory.GetFiles(File.ReadAllText(shellLog).Trim(), "MiviTec.exe.log*").Length > 0, "the logs folder");

            ClickMenu("helpContentsToolStripMenuItem_Click");
            // Help and release notes each open a landing page, and the browser log must hold that
            // page's URL.
            Until(() => opened().Contains(Landing.LandingURL(Landing.PageType.HELP)), "the help page");
            ClickMenu("releaseNotesToolStripMenuItem_Click");
            Until(() => opened().Contains(Landing.LandingURL(Landing.PageType.UPGRADE)), "the support page");
        }

        private void SendFeedback(string text)
        {
            ClickMenu("yourFeedbackToolStripMenuItem_Click");
            FeedbackForm feedback = Opened<FeedbackForm>();
            // The first TextBox on the form takes the report text.
            On(feedback, () => All(feedback).OfType<TextBox>().First().Text = text);
            Press(feedback, "Send");
        }

        [Fact]
        public void Job20a_LogOffStopsTheSyncAndSigningInAgainResumesIt()
        {
            string document = "log off.txt";
            ClickMenu("logoutToolStripMenuItem_Click");
            Until(() => SignInScreen() != null, "the sign-in screen");
            // Logging out ends the sync, which shows as the shell's mBMUService field cleared.
            Assert.Null(Field<object>(Shell, "mBMUService"));

            // A separate StoreClient adds a document while no client is signed in.
            new StoreClient(Environment.GetEnvironmentVariable("DOCSTORE_URL"), "alex.doe@mail.example", "secret").Put(document, "while logged off");
            Assert.Null(SignIn("alex.doe@mail.example", "secret"));
            Until(() => Form<MainFormEx>() != null && All(Form<MainFormEx>()).OfType<DashBoardCtrl>().Any(c => c.Visible), "the dashboard");
            // The sync service must come back after the new sign-in.
            Until(() => Field<object>(Shell, "mBMUService") != null, "the sync to start again");
            // The first poll after the sign-in may be skipped while the sync fetches its documents again.
            string files = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFiles]"), ConfigManager.Instance.PrimaryEmail);
            // A longer limit of 150 is passed, because the document may arrive only on a later
            // poll.
            Until(() => Directory.GetFiles(files, document, SearchOption.AllDirectories).Length > 0, "the store's new document in the local folder", 150);
        }
    }
}
