/*
 * Implements the sign-in panel: it collects an email address and password, checks them against
 * Google Docs through GoogleDocsServiceManager, and reports the outcome to its host through
 * OnActionRaised. Each text box shows grey prompt text until the user types a printable character.
 * Two bool flags record whether each box holds real input, and the Leave, KeyDown and KeyPress
 * handlers keep text, colour and password masking in step with those flags. If saved credentials
 * are found during construction, the control turns read-only and its button only raises
 * SkipLoginProcess. Otherwise a click, or the Return key, shows the splash and runs
 * VerifyRegistrationProcess; on success it saves the two opt-in settings and raises
 * PerformLoginProcess. The captcha token and answer persist across clicks, so a challenge answered
 * after one failed attempt is sent with the next.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DrariFen.Utility;
using DrariFen.EvriMex.GoogleDocs;
using DrariFen.Client.UI.UserControls;
using DrariFen.Client.UI.CustomForms;
using Google.GData.Client;

namespace DrariFen.Client.UI.UserControls
{
	public partial class AccountRegistrationCtrl : UserControl
	{
        /// <summary>
        /// Raised to the host with an ActionTypes value and a payload: a SplashData for splash
        /// updates, or the string "Done" for the login outcomes. Every raise is guarded by a null
        /// check, so with no subscriber the control shows no splash and reports nothing.
        /// </summary>
        public event RaiseAction OnActionRaised;
        /// <summary>
        /// Prompt text written back into the email box whenever it is left without real input.
        /// </summary>
        string emailDefault = "Enter email address";
        /// <summary>
        /// Prompt for the password box, shown unmasked. Inside VerifyRegistrationProcess a local of
        /// the same name hides this field and holds the typed password instead.
        /// </summary>
        string password = "Enter password";
        bool _isReadOnly = false;
        /// <summary>
        /// Captcha state carried between sign-in attempts. The token comes from a
        /// CaptchaRequiredException and the answer from CaptchaForm, and both are passed to Login
        /// on the next click. Every other failure resets them to empty.
        /// </summary>
        string CaptchaToken = string.Empty;
        string CaptchaAnswer = string.Empty;
        /// <summary>
        /// True once the user has typed a printable character since the box last showed its prompt.
        /// False means the text is the prompt or was filled in by code, and the first Delete,
        /// Backspace or printable key clears it.
        /// </summary>
        bool textEmailAddressEntered;
        bool textPasswordEntered;

        #region constructor and properties

		public AccountRegistrationCtrl()
		{
			// The controls must exist before the lines below change them. InitializeCredentials
			// may clear the PasswordChar set below when no password is saved, so that the prompt
			// reads as plain text.
			InitializeComponent();

            // To disable the right click menu for Textboxes
            this.txtEmailAddress.ShortcutsEnabled = false;
            // With shortcuts off, neither box offers the context menu or clipboard shortcuts, so
            // text can't be pasted in or copied out that way.
            this.txtPassword.ShortcutsEnabled = false;

            //Show * characters instead of plain text in password field
            txtPassword.PasswordChar = '*';

            // Used to display
            // 1) if the email address and password have already been saved, and the service initialized, or
            // 2) if the email address and password have already been saved, but the service cannot initialize
            // 3) Enter a new email address and password
            InitializeCredentials();

            // Hide checkboxes that are we turned off to use less screen space
            embosedLabel6.Visible = false;
            sendStatsCheckBox.Visible = false;
            // Only the exact string "True" checks the box. That is what bool.ToString() writes
            // when btnSignIn_Click saves this setting, so the value round-trips.
            keepMeInformedCheckBox.Checked = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.ClientSetting, "Setting", "KeepMeInformedOfGartelixNewsAndProducs", "True") == "True" ? true : false;
		}

        /// <summary>
        /// Read-only means the saved credentials are kept as they stand: both boxes are disabled,
        /// the button reads "Close", and btnSignIn_Click skips verification. Setting it to false
        /// resets both boxes to their prompts, with the password prompt unmasked.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                _isReadOnly = value;

                this.txtEmailAddress.Enabled = !(_isReadOnly);
                this.txtPassword.Enabled = !(_isReadOnly);

                // Force the password textbox to show * characters if this property value is read only
                if (_isReadOnly)
                {
                    this.txtPassword.PasswordChar = '*';
                    this.btnSignIn.LabelText = "Close";
                }
                else
                {
                    this.btnSignIn.LabelText = "Sign In";

                    // Clear the textpassword fields for new user
                    this.txtEmailAddress.Text = this.emailDefault;
                    // '\0' turns masking off so the password prompt is readable;
                    // txtPassword_KeyPress turns it back on with the first typed character.
                    this.txtPassword.PasswordChar = '\0';
                    this.txtPassword.Text = this.password;
                }
            }
        }
        #endregion

        #region Private methods

        // Shows up if the user forgot their password, or their account was somehow disabled
        private void mCantLoginLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Redirect the user to the Forgot Password Page
            DrariFen.Utility.Landing.DoRedirectLanding(DrariFen.Utility.Landing.PageType.ForgotPassword);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Intercepts Return before the focused child handles it, so pressing Return in either
            // text box submits. Only when the help button has focus does Return go to it; every
            // other Return goes to sign-in, and returning true marks the key as handled.
            if (msg.Msg == 0x100 && keyData == Keys.Return)
            {
                if (btnLearnMore.Focused == true)
                {
                    this.btnLearnMore_Click(this.btnLearnMore, System.EventArgs.Empty);
                    return true;
                }
                else
                {
                    this.btnSignIn_Click(this.btnSignIn, System.EventArgs.Empty);
                    return true;
                }
            }
            else
            {
                return base.ProcessCmdKey(ref msg, keyData); 
            }
        }

        /// <summary>
        /// Puts both boxes back to "no user input" and greys them, then reloads the statistics
        /// checkbox from its stored setting. The box text itself is left unchanged; setting
        /// IsReadOnly to false is what writes the prompts back.
        /// </summary>
        public void ResetLoginTextBoxesStatuses()
        {
            textEmailAddressEntered = false;
            txtEmailAddress.ForeColor = Color.Gray;

            textPasswordEntered = false;
            txtPassword.ForeColor = Color.Gray;

            // Same rule as the keep-informed setting in the constructor: only the string "True"
            // checks the box.
            bool x = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.ClientSetting, "Setting", "SendStatisticsToGartelixServer", "True") == "True" ? true : false;

            this.sendStatsCheckBox.Checked = x;
        }

        private void txtEmailAddress_Enter(object sender, System.EventArgs e)
        {
        }

        private void txtEmailAddress_Leave(object sender, System.EventArgs e)
        {
            // Restores the prompt when the user leaves a box that never got typed input or was
            // emptied; typed text stays. For example, typing "a" and then backspacing leaves ""
            // with the flag still true, so the empty check is what brings the prompt back.
            if ((!textEmailAddressEntered) || (txtEmailAddress.Text == String.Empty))
            {
                this.txtEmailAddress.Text = this.emailDefault;
                this.txtEmailAddress.ForeColor = Color.Gray;
                this.textEmailAddressEntered = false;
                return;
            }
        }

        private void txtEmailAddress_KeyDown(object sender, KeyEventArgs e)
        {
            // While the prompt shows, Delete or Backspace clears the whole prompt instead of one
            // character. The flag stays false, so Leave restores the prompt if nothing is typed.
            if (e.KeyData == Keys.Delete || e.KeyData == Keys.Back)
            { 
                if(!textEmailAddressEntered)
                {
                    this.txtEmailAddress.Text = String.Empty;
                    return;
                }
            }
        }

        private void txtEmailAddress_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Control characters such as Backspace or Enter are not input, so they neither clear
            // the prompt nor set the flag.
            if (Char.IsControl(e.KeyChar))
            {
                return;
            }
            // KeyPress fires before the TextBox inserts the character, so clearing the prompt here
            // leaves the box holding just the typed character. For example, pressing "j" over
            // "Enter email address" yields "j".
            if (!textEmailAddressEntered)
            {
                this.txtEmailAddress.Text = String.Empty;
                textEmailAddressEntered = true;
            }
            this.txtEmailAddress.ForeColor = Color.Black;
        }

        private void txtPassword_Enter(object sender, System.EventArgs e)
        {
        }

        private void txtPassword_Leave(object sender, System.EventArgs e)
        {
            // Same prompt-restoring rule as the email box, plus unmasking so the prompt is not
            // shown as asterisks.
            if ((!textPasswordEntered) || (this.txtPassword.Text == String.Empty))
            {
                //Remove * characters from password.
                this.txtPassword.PasswordChar = '\0';

                this.txtPassword.Text = this.password;
                this.txtPassword.ForeColor = Color.Gray;
                textPasswordEntered = false;
                return;
            }
        }

        private void txtPassword_KeyDown(object sender, KeyEventArgs e)
        {
            // Mirrors the email box: the prompt is cleared on Delete or Backspace, but input is
            // not marked as entered.
            if (e.KeyData == Keys.Delete || e.KeyData == Keys.Back)
            {
                if (!textPasswordEntered)
                {
                    this.txtPassword.Text = String.Empty;
                    return;
                }
            }
        }

        private void txtPassword_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (Char.IsControl(e.KeyChar))
            {
                return;
            }

            // Same prompt clearing as the email box. Masking is then switched on for every
            // printable key, because Leave or IsReadOnly may have switched it off for the prompt.
            if (!textPasswordEntered)
            {
                this.txtPassword.Text = String.Empty;
                textPasswordEntered = true;
            }

            //Show * characters instead of plain text in password field
            this.txtPassword.PasswordChar = '*';

            this.txtPassword.ForeColor = Color.Black;
        }

        /// <summary>
        /// Loads any saved email and password from ConfigManager into the boxes. The control
        /// becomes read-only only when both values are present; an email alone leaves the boxes
        /// editable. Any exception is logged, and the boxes keep whatever was filled in before it.
        /// </summary>
        private void InitializeCredentials()
        {
            try
            {
                bool HasEmail = false;
                bool HasPassword = false;

                //1. Fill in the credentials entered before
                if (!string.IsNullOrEmpty(ConfigManager.Instance.PrimaryEmail))
                {
                    // Fill in the email address
                    this.txtEmailAddress.Text = ConfigManager.Instance.PrimaryEmail;
                    HasEmail = true;
                }

                // Fill in the password
                if (!string.IsNullOrEmpty(ConfigManager.Instance.Password))
                {
                    this.txtPassword.Text = ConfigManager.Instance.Password;
                    HasPassword = true;
                }
                else
                {
                    // No saved password: show the prompt text as plain text instead of * characters
                    this.txtPassword.PasswordChar = '\0';
                }

                // Both saved values are needed. For example, a saved email with an empty password
                // leaves IsReadOnly false, so the password box keeps its unmasked prompt.
                if (HasEmail)
                {
                    if (HasPassword)
                        IsReadOnly = true;
                }
            }
            catch (Exception e)
            {
                DBG.ERROR("InitializeCredentials: " + e.Message);
            }
        }
      
        #endregion

        #region UI And Connections

        /// <summary>
        /// Each splash helper raises UpdateSplashScreen with a fresh SplashData. This one opens the
        /// splash at 0 of 100, SendSplashMessage updates its text and progress, and HideSplash
        /// closes it at 100.
        /// </summary>
        private void ShowSplash()
        {
            if (OnActionRaised != null)
            {
                SplashData data = new SplashData();

                data.CurrentProgress = 0;
                data.Total = 100;
                data.Message = "";
                data.ShowSplash = true;

                OnActionRaised(this, ActionTypes.UpdateSplashScreen, data);
            }
        }

        /// <summary>
        /// Callers pass progress out of 100: 5 while connecting, 10 while logging in, and 15 after
        /// a successful sign-in.
        /// </summary>
        private void SendSplashMessage(string msg, int currentProgress, int total)
        {
            if (OnActionRaised != null)
            {
                SplashData data = new SplashData();

                data.CurrentProgress = currentProgress;
                data.Total = 100;
                data.Message = msg;
                data.ShowSplash = true;

                OnActionRaised(this, ActionTypes.UpdateSplashScreen, data);
            }
        }

        private void HideSplash()
        {
            if (OnActionRaised != null)
            {
                SplashData data = new SplashData();

                data.CurrentProgress = 100;
                data.Total = 100;
                data.Message = "";
                data.ShowSplash = false;

                OnActionRaised(this, ActionTypes.UpdateSplashScreen, data);
            }
        }


        // Sign In Button
        private void btnSignIn_Click(object sender, System.EventArgs e)
        {
            // Remove the trailing and leading spaces.
            this.txtEmailAddress.Text = this.txtEmailAddress.Text.Trim();

            // Since this property can be changed by the user inputting new values in the text fields
            if (!IsReadOnly)
            {
                // The splash opens before verification. Every failure path inside
                // VerifyRegistrationProcess hides it; on success it stays open showing the 15
                // progress message.
                ShowSplash();

                // Connect to Google Docs to verify that the credentials entered are valid
                if (VerifyRegistrationProcess())
                {
                    SendSplashMessage("Log in Successful", 15, 100);

                    // Both opt-in choices are saved only after a successful verification, as
                    // "True" or "False", the form that the constructor and
                    // ResetLoginTextBoxesStatuses read back.
                    ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.ClientSetting, "Setting", "SendStatisticsToGartelixServer", this.sendStatsCheckBox.Checked.ToString());
                    ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.ClientSetting, "Setting", "KeepMeInformedOfGartelixNewsAndProducs", this.keepMeInformedCheckBox.Checked.ToString());

                    if (OnActionRaised != null)
                        OnActionRaised(this, ActionTypes.PerformLoginProcess, "Done");
                }
            }
            else
            {
                // Read-only mode keeps the saved credentials as they are and asks the host to skip
                // the login step; no service call is made here.
                if (OnActionRaised != null)
                    OnActionRaised(this, ActionTypes.SkipLoginProcess, "Done");
            }
        }

        // Learn More Button
        private void btnLearnMore_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Opens the learn-more page. A failure is only logged, so the exception does not
                // propagate out of the handler.
                DrariFen.Utility.Landing.DoRedirectLanding(Landing.PageType.LEARN_MORE_ABOUT_MIVITEC);
            }
            catch (Exception ex)
            {
                DBG.ERROR(ex.ToString());
            }
        }
        #endregion

		#region Connections
		/// <summary>
		/// Checks the typed credentials in order: non-empty email, non-empty password, an "@" in
		/// the email, then a login through GoogleDocsServiceManager. It returns true only when the
		/// login step completes without an exception, and then writes the pair to ConfigManager.
		/// Every failure hides the splash, tells the user why, and returns false.
		/// </summary>
		private bool VerifyRegistrationProcess()
		{
			bool retVal = false;
			string user = string.Empty;
			string password = string.Empty;

			// Each pre-check hides the splash, shows a warning and returns at the first rule that
			// fails, so later checks and the service call are not reached.
			if (string.IsNullOrEmpty(this.txtEmailAddress.Text))
			{
                HideSplash();
                MessageBoxEx.ShowDialog(this, "Login Empty", "The email address (login name) is empty.", "Please enter a valid email address and try again.", MessageBoxDefaultButton.Button1, MessageBoxButtons.OK, MessageBoxIcon.Warning, new System.Drawing.Size(450,200));
				return false;
			}
			user = this.txtEmailAddress.Text;

			if (string.IsNullOrEmpty(this.txtPassword.Text))
			{
                HideSplash();
                MessageBoxEx.ShowDialog(this, "Login Empty", "The password field is empty.", "Please enter a valid password and try again.", MessageBoxDefaultButton.Button1, MessageBoxButtons.OK, MessageBoxIcon.Warning, new System.Drawing.Size(450,200));
				return false;
			}
            password = this.txtPassword.Text;

			// Ensure the user is an email address
			if (!user.Contains("@"))
			{
                HideSplash();
                MessageBoxEx.ShowDialog(this, "Email address incomplete", "You must enter a complete email address,\nfor example: 'alex.doe@mail.example'.", "Please enter a valid email address and try again.", MessageBoxDefaultButton.Button1, MessageBoxButtons.OK, MessageBoxIcon.Warning, new System.Drawing.Size(450,200));
				return false;
			}

			try
            {
                SendSplashMessage("Connecting to server...", 5, 100);
				DBG.INFO("User : " + user);

                // Logs only a mask of the password with one asterisk per character; for example,
                // "abc" is logged as "Pass : ***".
                string hpass = string.Empty;
                for (int i = 0; i < password.Length; i++)
                    hpass += "*";
                DBG.INFO("Pass : " + hpass);

				// Credentials are set first. Login runs only when the manager does not already
				// report a logged-in state, and it receives any captcha token and answer kept from
				// a previous attempt.
				GoogleDocsServiceManager.Instance.SetUserCredentials(user, password);
				if (!GoogleDocsServiceManager.Instance.LoggedIn)
				{
				    SendSplashMessage("Logging in...", 10, 100);
                    GoogleDocsServiceManager.Instance.Login(this.CaptchaToken, this.CaptchaAnswer);
				}

				// Reached only if the calls above did not throw; the verified pair is then stored
				// as the primary credentials.
				ConfigManager.Instance.PrimaryEmail = user;
				ConfigManager.Instance.Password = password;
				retVal = true;
			}
			catch (CaptchaRequiredException crex)
			{
				retVal = false;
                DBG.ERROR(crex.Message + crex.StackTrace);
				// The token and answer are kept in fields rather than used now. This attempt still
				// returns false, and the next Sign In click sends them to Login. The answer is
				// stored only when the dialog returns OK.
				this.CaptchaToken = crex.Token;
				string captchaUrl = crex.Url;

                HideSplash();
                CaptchaForm captchaForm = new CaptchaForm(captchaUrl);
                if (captchaForm.ShowDialog(this) == DialogResult.OK)
                    this.CaptchaAnswer = captchaForm.CaptchaText;
			}
            catch (AccountDeletedException ade)
			{
                // Each account failure follows the same steps: clear the captcha state so a stale
                // token is not sent again, log, hide the splash, explain the failure, empty the
                // password box and focus the email box.
                this.CaptchaToken = string.Empty;
                this.CaptchaAnswer = string.Empty;
				
				retVal = false;
                DBG.ERROR(ade.Message + ade.StackTrace);
                HideSplash();
                MessageBoxEx.ShowDialog(this, "MiviTec", "The user account has been deleted.", "", MessageBoxDefaultButton.Button1, MessageBoxButtons.OK, MessageBoxIcon.Information, new System.Drawing.Size(450,180));
                this.txtPassword.Clear();
                this.txtEmailAddress.Focus();
			}
            catch (AccountDisabledException ade)
            {
                this.CaptchaToken = string.Empty;
                this.CaptchaAnswer = string.Empty;

                retVal = false;
                DBG.ERROR(ade.Message + ade.StackTrace);
                HideSplash();
                MessageBoxEx.ShowDialog(this, "MiviTec", "The user account has been disabled.", "", MessageBoxDefaultButton.Button1, MessageBoxButtons.OK, MessageBoxIcon.Information, new System.Drawing.Size(450,180));
                this.txtPassword.Clear();
                this.txtEmailAddress.Focus();
            }
            catch (TermsNotAgreedException ade)
            {
                this.CaptchaToken = string.Empty;
                this.CaptchaAnswer = string.Empty;

                retVal = false;
                DBG.ERROR(ade.Message + ade.StackTrace);
                HideSplash();
                MessageBoxEx.ShowDialog(this, "MiviTec", "The user has not agreed to terms.", "The user will need to access their Google account directly to resolve the issue before logging in using a non-Google application.", MessageBoxDefaultButton.Button1, MessageBoxButtons.OK, MessageBoxIcon.Information, new System.Drawing.Size(450,180));
                this.txtPassword.Clear();
                this.txtEmailAddress.Focus();
            }
            catch (NotVerifiedException nve)
            {
                this.CaptchaToken = string.Empty;
                this.CaptchaAnswer = string.Empty;

                retVal = false;
                DBG.ERROR(nve.Message + nve.StackTrace);
                HideSplash();
                MessageBoxEx.ShowDialog(this, "MiviTec", "The account email address has not been verified.", "The user will need to access their Google account directly to resolve the issue before logging in using a non-Google application.", MessageBoxDefaultButton.Button1, MessageBoxButtons.OK, MessageBoxIcon.Information, new System.Drawing.Size(450,180));
                this.txtPassword.Clear();
                this.txtEmailAddress.Focus();
            }
            catch (ServiceUnavailableException die)
            {
                this.CaptchaToken = string.Empty;
                this.CaptchaAnswer = string.Empty;

                retVal = false;
                DBG.ERROR(die.Message + die.StackTrace);
                HideSplash();
                MessageBoxEx.ShowDialog(this, "MiviTec", "The service is not available.", "Please try again later.", MessageBoxDefaultButton.Button1, MessageBoxButtons.OK, MessageBoxIcon.Information, new System.Drawing.Size(450,180));
                this.txtPassword.Clear();
                this.txtEmailAddress.Focus();
            }
			catch (AuthenticationException aex)
			{
				this.CaptchaToken = string.Empty;
				this.CaptchaAnswer = string.Empty;

				retVal = false;
                DBG.ERROR(aex.Message + aex.StackTrace);
                HideSplash();
                MessageBoxEx.ShowDialog(this, "MiviTec", "Incorrect email address or password.", "Please try again.", MessageBoxDefaultButton.Button1, MessageBoxButtons.OK, MessageBoxIcon.Warning, new System.Drawing.Size(450,180));
				// Unlike the account errors above, focus moves to the password box, and the email
				// is left in place for a retry.
				this.txtPassword.Clear();
                this.txtPassword.Focus();
			}
			catch (Exception ex)
			{
                // Any exception not matched by the catches above ends here. The captcha state is
                // cleared, and a maintenance dialog is shown instead of a specific message.
                this.CaptchaToken = string.Empty;
                this.CaptchaAnswer = string.Empty;

				retVal = false;
                DBG.ERROR("VerifyRegistrationProcess: " + ex.Message + ex.StackTrace);
                HideSplash();
                MaintenanceMessage maintMsg = new MaintenanceMessage();
                maintMsg.ShowDialog();
			}

			// False on every failure path; true only when the try block ran to its end.
			return retVal;
		}
        #endregion

        #region Privacy Policy
        private void PrivacyPolicy_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Same pattern as the learn-more button: open the landing page and only log a
                // failure.
                DrariFen.Utility.Landing.DoRedirectLanding(Landing.PageType.PrivacyPolicy);
            }
            catch (Exception ex)
            {
                DBG.ERROR(ex.ToString());
            }
        }
        #endregion
    }
}
