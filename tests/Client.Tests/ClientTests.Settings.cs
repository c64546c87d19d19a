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
    /// PLAN.md jobs 17 (preferences), 18 (account details, registration) and 20 (help, log off), from
    /// the dashboard's menus.
    /// </summary>
    public partial class ClientTests
    {
        private static DashBoardCtrl Dashboard()
        {
            return All(Form<MainFormEx>()).OfType<DashBoardCtrl>().First(c => c.Visible);
        }

        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>Runs the dashboard menu item's click handler on its thread, without waiting (it opens a dialog).</summary>
        private static void ClickMenu(string handler)
        {
            DashBoardCtrl dashboard = Dashboard();
            Post(dashboard, () => typeof(DashBoardCtrl).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dashboard, new object[] { null, EventArgs.Empty }));
        }

        private static T Opened<T>() where T : Form
        {
            T form = null;
            Until(() => (form = Form<T>()) != null, typeof(T).Name);
            return form;
        }

        private static void Press(Form form, string buttonName)
        {
            Post(form, All(form).OfType<Button>().First(b => b.Name == buttonName || b.Text == buttonName).PerformClick);
            Until(() => !form.Visible, buttonName + " to close " + form.GetType().Name);
        }

        private static string Setting(string key, string fallback)
        {
            return ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.USER_CONFIG, "Setting", key, fallback);
        }

        [Fact]
        public void Job17_PreferencesShowTheSettingsAndAChangeIsSavedAndApplied()
        {
            bool zoneShown = Setting("ShowDragAndDropZone", "True") == "True";
            ClickMenu("preferencesToolStripMenuItem_Click");
            PreferencesForm preferences = Opened<PreferencesForm>();
            CheckBox zone = Field<CheckBox>(preferences, "showDragAndDropCheckBox");
            Assert.Equal(zoneShown, zone.Checked);
            Assert.Equal(Setting("InitialDownloadIndex", "1"), Field<ComboBox>(preferences, "downloadComboBox").SelectedIndex.ToString());
            On(preferences, () => zone.Checked = !zoneShown);
            Press(preferences, "mButtonOk");
            Assert.Equal((!zoneShown).ToString(), Setting("ShowDragAndDropZone", ""));
            Assert.Equal(!zoneShown, Field<Panel>(Dashboard(), "mDragAndDropPanel").Visible);

            // Advanced: the data location the client resolves its folders under.
            string chosen = Path.Combine(Path.GetTempPath(), "chosen-location");
            Directory.CreateDirectory(chosen);
            ClickMenu("advancedPreferencesToolStripMenuItem_Click");
            AdvancedPreferences advanced = Opened<AdvancedPreferences>();
            CheckBox useDefault = Field<CheckBox>(advanced, "useAppDataLocation");
            Assert.True(useDefault.Checked);
            On(advanced, () =>
            {
                useDefault.Checked = false;
                Field<FolderBrowserDialog>(advanced, "folderBrowseDialog").SelectedPath = chosen;
            });
            Press(advanced, "mButtonOk");
            Assert.Equal("False", Setting("UseAppDataLocation", ""));
            Assert.Equal(chosen, SpecialPaths.GetAppDataFolder());

            ClickMenu("advancedPreferencesToolStripMenuItem_Click");
            advanced = Opened<AdvancedPreferences>();
            Assert.False(Field<CheckBox>(advanced, "useAppDataLocation").Checked);
            On(advanced, () => Field<CheckBox>(advanced, "useAppDataLocation").Checked = true);
            Press(advanced, "mButtonOk");
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), SpecialPaths.GetAppDataFolder());
        }

        [Fact]
        public void Job18_AccountDetailsShowTheAccountItsQuotaAndPlanFromTheStore()
        {
            ClickMenu("accountToolStripMenuItem_Click");
            AccountDetailsForm details = Opened<AccountDetailsForm>();
            Func<string, int, string> text = (label, i) => Field<EmbosedLabel>(details, label).LabelTextList[i].LabelText;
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
            Assert.Equal(TopNavigationCtrl.StatusImage.BootedTrial, top.Status);

            ClickMenu("registrationToolStripMenuItem_Click");
            RegistrationForm registration = Opened<RegistrationForm>();
            On(registration, () => Field<TextBox>(registration, "LicenseKeyTextBox").Text = "ABCD-1234-EFGH-5678");
            Post(registration, Field<Button>(registration, "btnShare").PerformClick);
            MessageBoxEx box = Opened<MessageBoxEx>();
            Control caption = All(box).First(c => c.Name == "mMsgCaption");
            Assert.Equal("Invalid Product Key", (string)caption.GetType().GetProperty("LabelText").GetValue(caption));
            Post(box, box.Close);
            Until(() => Form<MessageBoxEx>() == null, "the refusal to close");
            Assert.True(registration.Visible);
            Assert.Equal(ConnectLicenseManager.Status.InvalidKey, ConnectLicenseManager.Instance.StatusCode);

            Press(registration, "btnCancel");
            Assert.Equal(string.Empty, ConfigManager.Instance.ProductKey);
            Assert.Equal(TopNavigationCtrl.StatusImage.BootedTrial, top.Status);
        }
    }
}
