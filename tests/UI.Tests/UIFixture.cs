using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

// One test at a time: Mono 6.8 was seen to miss an assembly's dllmap when two tests make its first native calls at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UI.Tests
{
    /// <summary>
    /// What the installer leaves behind before ConfigManager first reads it (an install folder
    /// with config\ConfigManager.xml, the HKLM values naming it). HOME, the Mono registry and the
    /// temp folder are the run's own (see the .csproj).
    /// </summary>
    public class UIFixture
    {
        public const string RegistryBase = @"Software\Gartelix\MiviTec";
        public readonly string InstallDir = Path.Combine(Path.GetTempPath(), "install");

        public UIFixture()
        {
            Directory.CreateDirectory(Path.Combine(InstallDir, "config"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", "ConfigManager.xml"),
                Path.Combine(InstallDir, "config", "ConfigManager.xml"), true);
            // The store's address is one nothing answers on: the screens under test work offline.
            File.WriteAllText(Path.Combine(InstallDir, "config", "BackMeUp.xml"),
                "<settings><section name=\"AutoShareSettings\"><key name=\"ServerUrl\" value=\"http://127.0.0.1:1/\" /></section></settings>");
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(RegistryBase))
            {
                key.SetValue("InstallDir", InstallDir);
                key.SetValue("ConfigManagerPath", Path.Combine(InstallDir, "config", "ConfigManager.xml"));
                key.SetValue("ProductVersion", "1.2.3.4");
            }
            Registry.CurrentUser.CreateSubKey(RegistryBase).Close();
        }

        /// <summary>
        /// Runs show (which opens a modal dialog of type T) and, once the dialog is up, act on
        /// it on the dialog's own message loop. Returns what show returned.
        /// </summary>
        public static TResult WithDialog<T, TResult>(Func<TResult> show, Action<T> act) where T : Form
        {
            Timer timer = new Timer();
            timer.Interval = 50;
            Exception failure = null;
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    T dialog = form as T;
                    if (dialog != null && dialog.Visible)
                    {
                        timer.Stop();
                        try
                        {
                            act(dialog);
                        }
                        catch (Exception ex)
                        {
                            failure = ex;
                            dialog.DialogResult = DialogResult.Abort;
                        }
                        return;
                    }
                }
            };
            timer.Start();
            try
            {
                TResult result = show();
                if (failure != null)
                    throw new Exception("Acting on the dialog failed", failure);
                return result;
            }
            finally
            {
                timer.Dispose();
            }
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }
    }

    [CollectionDefinition("UI")]
    public class UICollection : ICollectionFixture<UIFixture>
    {
    }
}
