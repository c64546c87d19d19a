/*
 * Checks UpdateManager against a local UpdateServer process serving a chosen version. The
 * installed version is the HKLM ProductVersion value that LauncherFixture shares across the
 * "Launcher" collection.
 */
using DrariFen.Utility;
using Xunit;

namespace Launcher.Tests
{
    [Collection("Launcher")]
    public class UpdateManagerTests
    {
        private readonly LauncherFixture mFixture;

        public UpdateManagerTests(LauncherFixture fixture)
        {
            mFixture = fixture;
        }

        [Theory]
        [InlineData("1.9.0.0", "1.10.0.0", true)]
        [InlineData("1.2.4.0", "1.2.3.9", false)]
        public void HasUpdatesComparesEachPartAsANumber(string installed, string available, bool expected)
        {
            LauncherFixture.SetMachineValue("ProductVersion", installed);
            try
            {
                using (new UpdateServer(mFixture, available))
                {
                    UpdateManager manager = new UpdateManager();
                    Assert.Equal(expected, manager.HasUpdates());
                    Assert.Equal(available, manager.UpdateVersion.Version.ToString());
                }
            }
            finally
            {
                // Restores the fixture's default even when an assertion fails, so later tests see
                // 1.0.0.0.
                LauncherFixture.SetMachineValue("ProductVersion", "1.0.0.0");
            }
        }

        [Fact]
        public void NoServerMeansNoUpdate()
        {
            // Starting the server writes its UpdateURL into BackMeUp.xml. Disposing it right away
            // leaves that URL pointing at a port where nothing listens.
            new UpdateServer(mFixture, "9.0.0.0").Dispose();
            Assert.False(new UpdateManager().HasUpdates());
        }
    }
}
