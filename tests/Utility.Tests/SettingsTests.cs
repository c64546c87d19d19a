/*
 * Tests Settings reading and writing through two instances on one file. It also tests
 * ConfigManager's user-level settings and its per-user password storage. Both rely on the install
 * folder and registry values the shared UtilityFixture creates.
 */
using System;
using System.IO;
using DrariFen.Utility;
using Microsoft.Win32;
using Xunit;

namespace Utility.Tests
{
    [Collection("Utility")]
    public class SettingsTests
    {
        private readonly UtilityFixture mFixture;

        /// <summary>
        /// Asking for the fixture makes xUnit build UtilityFixture before this class's tests run.
        /// </summary>
        public SettingsTests(UtilityFixture fixture)
        {
            mFixture = fixture;
        }

        [Fact]
        public void SavesReachTheFileAtOnceAndDeletesAndListsWork()
        {
            // The folder does not exist yet, so the first save must create it along with the file.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "plan.xml");
            Settings writer = new Settings(string.Empty, file);
            writer.SaveSettingStr("Instance", "Name", "Daily");
            writer.SaveSettingInt("Instance", "PauseIndex", 3);
            writer.SaveSettingStr("Filter", "Type", "All");

            // A second instance reads what the first saved with no flush call, so each save must
            // reach the file at once.
            Settings reader = new Settings("Controller", file);
            Assert.Equal("Daily", reader.GetSettingStr("Instance", "Name", "none"));
            Assert.Equal(3, reader.GetSettingInt("Instance", "PauseIndex", 0));
            // Keys come back as name/value rows in saved order, with the integer stored as the
            // text "3".
            Assert.Equal(new string[,] { { "Name", "Daily" }, { "PauseIndex", "3" } }, reader.GetSettingAll("Instance"));
            Assert.Null(reader.GetSettingAll("ProviderSettings"));

            writer.DeleteKey("Instance", "Name");
            // Deleting one key leaves the other section untouched and makes the reader fall back
            // to its default.
            Assert.Equal("none", reader.GetSettingStr("Instance", "Name", "none"));
            Assert.Equal("All", reader.GetSettingStr("Filter", "Type", "none"));
        }

        [Fact]
        public void UserSettingsAreSavedInTheUsersUserPrefs()
        {
            ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.User, "Update", "EnableCheckUpdates", "False");

            Settings userPrefs = new Settings(string.Empty, ConfigManager.Instance.PathToUserData("UserPrefs.xml"));
            Assert.Equal("False", userPrefs.GetSettingStr("Update", "EnableCheckUpdates", "True"));
            // The fixture's BackMeUp.xml has no EnableCheckUpdates key, so the default "True"
            // shows that the user save did not write there.
            Assert.Equal("True", ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.BackMeUpXML, "Update", "EnableCheckUpdates", "True"));
        }

        [Fact]
        public void AnotherUserDoesNotGetThePasswordOfTheUserBefore()
        {
            // Each user needs its own registry subkey before the password is stored under that
            // user.
            foreach (string user in new string[] { "first@mail.example", "second@mail.example" })
                Registry.CurrentUser.CreateSubKey(UtilityFixture.RegistryBase + "\\" + user).Close();
            ConfigManager.Instance.PrimaryEmail = "first@mail.example";
            ConfigManager.Instance.Password = "first secret";

            ConfigManager.Instance.PrimaryEmail = "second@mail.example";
            // Switching users must give an empty password rather than the previous user's one.
            Assert.Equal(string.Empty, ConfigManager.Instance.Password);
            ConfigManager.Instance.PrimaryEmail = "first@mail.example";
            Assert.Equal("first secret", ConfigManager.Instance.Password);
        }
    }
}
