using System;
using System.IO;
using DrariFen.EvriMex.DataAccess;
using DrariFen.Utility;
using Microsoft.Win32;
using Xunit;

namespace DataAccess.Tests
{
    public class KnownApplicationsTests
    {
        private const string Word = "3F2B8C1D-4E5A-4B6C-9D7E-1A2B3C4D5E6F";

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
        public void ShippedApplicationsAnswerForTheirFileTypesAndUserOnesAreSaved()
        {
            KnownApplicationsHelper helper = KnownApplicationsHelper.Instance;
            Assert.Equal(Word, helper.GetApplicationIdForFileType("docx"));
            Assert.Null(helper.GetApplicationIdForFileType("zzz"));
            Assert.Equal(new[] { "*doc", "*docx", "*rtf" }, helper.GetFileTypes(new Guid(Word)));

            string id = helper.AddUserApplication("Sketcher", new[] { "*skt" });
            Assert.Equal(id, helper.GetApplicationIdForFileType("skt"));

            KnownApplications saved = new KnownApplications();
            saved.ReadXml(ConfigManager.Instance.AppDataPath("Applications.xml"));
            Assert.Equal(5, saved.Application.Rows.Count);
            Assert.Equal("*skt", ((KnownApplications.ApplicationRow)saved.Application.Rows[4]).GetFileTypesRows()[0].GetTypeRows()[0].Type_text);
        }
    }
}
