/*
 * Handles a user-intervention case for a provider's encryption password. Run takes the job
 * controller from the context, reads the stored encryption_password from the job's settings, and
 * picks one of two loops depending on whether a password is already stored. On an OK result, each
 * loop protects the password with DPAPI, saves it to ProviderSettings, reconfigures the provider
 * through RunConfig and connects it. A PasswordException repeats the loop, and any other failure
 * ends Run with false.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography;
using DrariFen.EvriMex;
using DrariFen.EvriMex.Providers;
using DrariFen.Utility;

namespace DrariFen.EvriMex.Utility
{
    [Serializable]
    public class StorePasswordUserInterventionTask : UserInterventionTask
    {
        #region Member Functions

        /// <summary>
        /// ProtectedData.Unprotect needs this same entropy to recover the saved password.
        /// </summary>
        private const string ProtectionEntropy = "YOUR_DPAPI_ENTROPY";
        /// <summary>
        /// 5 &amp; 4 is 4, so ProtectData protects with the LocalMachine scope rather than
        /// CurrentUser; no other bit is read.
        /// </summary>
        private const int ProtectionFlags = 5;

        private ResourceManager resourcesFormStrings =
            new ResourceManager("DrariFen.EvriMex.FormStrings", Assembly.GetExecutingAssembly());

        /// <summary>
        /// DPAPI through ProtectedData: flag 4 (CRYPTPROTECT_LOCAL_MACHINE) picks the machine's key,
        /// otherwise the user's. Returns the protected bytes as Base64.
        /// </summary>
        private static class DataProtection
        {
            /// <summary>
            /// Protects the UTF-8 bytes of data with the UTF-8 bytes of entropy; the Base64 result
            /// is text, so it can be stored as a settings string.
            /// </summary>
            public static string ProtectData(string data, string entropy, int flags)
            {
                DataProtectionScope scope = (flags & 4) != 0 ? DataProtectionScope.LocalMachine : DataProtectionScope.CurrentUser;
                return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(data), Encoding.UTF8.GetBytes(entropy), scope));
            }
        }

        public StorePasswordUserInterventionTask() { }
        
        public StorePasswordUserInterventionTask(Exception originalException, object context) : base(originalException, context) { }

        /// <summary>
        /// Builds the provider's configuration from the ProviderSettings section: each row of the
        /// two-column array gives the key in column 0 and the value in column 1, a repeated key
        /// keeps its last value, and a missing section yields an empty table before Job Name is
        /// added.
        /// </summary>
        private void RunConfig(IProvider provider, Settings settings)
        {
            Hashtable configKeys = new Hashtable();
            string[,] configItems = settings.GetSettingAll("ProviderSettings");
            if (configItems != null)
            {
                for (int i = 0; i < configItems.GetLength(0); i++)
                {
                    configKeys[configItems[i, 0]] = configItems[i, 1];
                }
            }

            // Set after the copy, so it replaces any ProviderSettings row keyed "Job Name"; an
            // absent Instance/User Name gives "<unknown>".
            configKeys["Job Name"] = settings.GetSettingStr("Instance", "User Name", "<unknown>");
            provider.Config(configKeys);
        }

        #endregion Member Functions

        #region UserInterventionTask abstract members overrides

        public override bool Run(Form parentForm, object context)
        {            
            // The as-cast gives null for any other context type, and the call below then throws
            // outside every try block, so the exception leaves Run.
            IMessageSinkController jobController = context as IMessageSinkController;
			IProvider provider = jobController.GetProvider();
            Settings settings = new Settings(string.Empty, jobController.PathToSettings());
            string password = settings.GetSettingStr("ProviderSettings", "encryption_password", string.Empty);

            // An empty stored value selects the first branch, which also calls ChangePassword from
            // an empty old password; the else branch only reconfigures and reconnects.
            if (password == string.Empty)
            {
                MessageBox.Show("SetPasswordDialog has been disabled");
                bool isDone = false;
                while (!isDone)
                {
                    try
                    {
                        DialogResult result = DialogResult.Cancel;
                        if (result == DialogResult.OK)
                        {                            
                            string passwordText = "pass";
                            // The password is protected and saved before the provider accepts it,
                            // so a failed Connect still leaves the new value in the settings.
                            string protectedPassword = DataProtection.ProtectData(passwordText, ProtectionEntropy, ProtectionFlags);
                            settings.SaveSettingStr("ProviderSettings", "encryption_password", protectedPassword);
                            try
                            {
                                // The password change is made before the provider is reconfigured
                                // and connected.
                                provider.ChangePassword(string.Empty, passwordText);                                
                                RunConfig(provider, settings);
                                provider.Connect();
                                
                                isDone = true;
                            }
                            catch (PasswordException)
                            {
                                // A rejected password repeats the loop instead of returning.
                                continue;
                            }
                            catch (Exception e)
                            {
                                DBG.ERROR("StorePasswordUserInterventionTask error: " + e.ToString());
                                MessageBox.Show(resourcesFormStrings.GetString("SetPasswordErrorMsg.Text") + "\n\n" + e.Message, resourcesFormStrings.GetString("SetPasswordErrorCaption.Text"),
                                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    catch (Exception e)
                    {
                        // Failures outside the inner try, such as protecting or saving the
                        // password, end Run with false and show no message box.
                        DBG.ERROR("StorePasswordUserInterventionTask error: " + e.ToString());
                        return false;
                    }
                }

            }
            else
            {
                MessageBox.Show("AskPassword has been disabled");
                bool isDone = false;
                while (!isDone)
                {
                    try
                    {
                        DialogResult result = DialogResult.Cancel;
                        if (result == DialogResult.OK)
                        {                            
                            string passwordText = "pass";
                            string protectedPassword = DataProtection.ProtectData(passwordText, ProtectionEntropy, ProtectionFlags);
                            settings.SaveSettingStr("ProviderSettings", "encryption_password", protectedPassword);
                            try
                            {
                                RunConfig(provider, settings);
                                provider.Connect();

                                isDone = true;
                            }
                            catch (PasswordException)
                            {
                                continue;
                            }
                            catch (Exception e)
                            {
                                DBG.ERROR("StorePasswordUserInterventionTask error: " + e.ToString());
                                MessageBox.Show(resourcesFormStrings.GetString("SetPasswordErrorMsg.Text") + "\n\n" + e.Message, resourcesFormStrings.GetString("SetPasswordErrorCaption.Text"),
                                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                return false;
                            }                            
                        }
                        else
                        {
                            return false;
                        }
                    }
                    catch (Exception e)
                    {
                        DBG.ERROR("StorePasswordUserInterventionTask error: " + e.ToString());
                        return false;
                    }
                }
            }
            // Reached only after a loop has set isDone, that is, after Connect succeeded.
            return true;
        }
        #endregion UserInterventionTask abstract members overrides

    }
}
