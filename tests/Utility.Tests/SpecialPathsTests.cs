/*
 * Tests SpecialPaths token expansion into folders under the roaming app-data root and the install
 * folder. It also tests the registry value that moves the app-data location.
 */
using System;
using System.IO;
using DrariFen.Utility;
using Microsoft.Win32;
using Xunit;

namespace Utility.Tests
{
    [Collection("Utility")]
    public class SpecialPathsTests
    {
        /// <summary>
        /// Built the same way the default root is expected to be, so the expected paths follow the
        /// run's own app-data folder.
        /// </summary>
        private static readonly string sRoot = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Gartelix\MiviTec");

        [Fact]
        public void TokensGiveTheUsersFolders()
        {
            // Tokens expand to format strings: {0} takes the user and {1} the document, filled
            // here by string.Format.
            Assert.Equal(sRoot + @"\a@b.example\Data\uploads", string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataUploads]"), "a@b.example"));
            Assert.Equal(sRoot + @"\a@b.example\Data\Files\doc1\Acl", string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFiles_Acl]"), "a@b.example", "doc1"));
            Assert.Equal(sRoot + @"\a@b.example\Trash", string.Format(SpecialPaths.GetSpecialPath("[DrariFen_Trash]"), "a@b.example"));
            Assert.Equal(sRoot + @"\Icons", SpecialPaths.GetSpecialPath("[DrariFen_Icons]"));
            // The install folder comes from ConfigManager, which reads the HKLM value the fixture
            // wrote.
            Assert.Equal(ConfigManager.Instance.InstallDir + @"\ns", SpecialPaths.GetSpecialPath(@"[GartelixProgramFiles]\ns"));
            Assert.Equal(@"C:\Plain\Path", SpecialPaths.GetSpecialPath(@"C:\Plain\Path"));
            // Text that is not a known token but is wrapped in brackets throws instead of being
            // returned as a path.
            Assert.Throws<ArgumentException>(() => SpecialPaths.GetSpecialPath(@"[NoSuchFolder]\x"));
        }

        [Fact]
        public void ChosenDataLocationMovesTheData()
        {
            string chosen = Path.Combine(Path.GetTempPath(), "data location");
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(UtilityFixture.RegistryBase, true))
            {
                key.SetValue("AppDataLocation", chosen);
                try
                {
                    Assert.Equal(chosen, SpecialPaths.GetAppDataFolder());
                    Assert.Equal(Path.Combine(chosen, @"Gartelix\MiviTec"), SpecialPaths.GetSpecialPath("[DrariFen]"));
                }
                finally
                {
                    // Removed in finally so later tests see the default app-data root even if an
                    // assert fails.
                    key.DeleteValue("AppDataLocation");
                }
            }
        }
    }
}
