/*
 * Checks that an application added for the current user answers for its file type and is written
 * to the per-user applications file. The static constructor runs before the test and writes the
 * HKLM values naming the test output folder as the install folder, with the config manager path
 * and a version, and creates the matching HKCU key, so the helper and ConfigManager find their
 * config when first used.
 */
using System;
using System.IO;
using System.Linq;
using DrariFen.EvriMex.DataAccess;
using DrariFen.Utility;
using Microsoft.Win32;
using Xunit;

namespace DataAccess.Tests
{
    public class KnownApplicationsTests
    {
        /// <summary>
        /// What the installer leaves: the install folder (here the test's own output, which holds
        /// config\ConfigManager.xml and config\Applications.xml) named in HKLM.
        /// </summary>
        static KnownApplicationsTests()
        {
            string installDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Gartelix\MiviTec"))
            {
                key.SetValue("InstallDir", installDir);
                key.SetValue("ConfigManagerPath", Path.Combine(installDir, "config", "ConfigManager.xml"));
                key.SetValue("ProductVersion", "1.0.0.0");
            }
            Registry.CurrentUser.CreateSubKey(@"Software\Gartelix\MiviTec").Close();
        }

        [Fact]
        public void UserApplicationsAnswerForTheirFileTypesAndAreSaved()
        {
            KnownApplicationsHelper helper = KnownApplicationsHelper.Instance;
            // The type is unknown before the add, so the match asserted next can only come from
            // AddUserApplication.
            Assert.Null(helper.GetApplicationIdForFileType("skt"));

            string id = helper.AddUserApplication("Sketcher", new[] { "*skt" });
            Assert.Equal(id, helper.GetApplicationIdForFileType("skt"));

            KnownApplications saved = new KnownApplications();
            // Reading the file back, not asking the helper, shows that the add was saved to disk.
            saved.ReadXml(ConfigManager.Instance.AppDataPath("Applications.xml"));
            // Single fails if no row or more than one row has the returned ID.
            KnownApplications.ApplicationRow row = saved.Application.Select("ID = '" + id + "'").Cast<KnownApplications.ApplicationRow>().Single();
            Assert.Equal("*skt", row.GetFileTypesRows()[0].GetTypeRows()[0].Type_text);
        }
    }
}
