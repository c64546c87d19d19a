/*
 * Collects an email address, colours its border by validity as keys are released, and on Sign In
 * runs the OAuth sequence through GoogleDocsServiceManager: request token, authorization URL,
 * verifier from a dialog, then access token. Tokens and settings are saved to ConfigManager, and
 * the host is told through OnActionRaised. If ConfigManager already holds a primary email, the
 * constructor puts the control in read-only mode, where the button reads Close and only raises
 * SkipLoginProcess. The key and focus handlers share the textEmailAddressEntered flag to manage
 * the placeholder text. The border colour set in KeyUp is the validity test that btnSignIn_Click
 * relies on.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Google.GData.Client;
using Google.GData.Contacts;
using Google.GData.Documents;
using Google.GData.Extensions;
using System.Text.RegularExpressions;
using DrariFen.EvriMex;
using DrariFen.EvriMex.GoogleDocs;
using DrariFen.Utility;
using System.Diagnostics;
using DrariFen.Client.UI.CustomForms;
using System.Web;
namespace DrariFen.Client.UI.UserControls
{
    public partial class AccountRegistrationCtrl2 : UserControl
    {
        /// <summary>
        /// Delegate behind OnActionRaised; it stays null until a host subscribes, so every raise
        /// below checks it first, and with no subscriber splash updates and login results go
        /// nowhere.
        /// </summary>
        RaiseAction RaiseActionRef;

        public event RaiseAction OnActionRaised
        {
            add
            {
                RaiseActionRef += value;
            }
            remove
            {
                RaiseActionRef -= value;
            }
        }

        bool _isReadOnly;
        /// <summary>
        /// True disables the text box and relabels the button "Close", so a click raises
        /// SkipLoginProcess. False re-enables it, restores "Sign In" and puts the placeholder back;
        /// ForeColor and the entered flag are left to ResetLoginTextBoxesStatuses.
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
                txtEmailAddress.Enabled = !_isReadOnly;
                if (_isReadOnly)
                {
                    btnSignIn.LabelText = "Close";
                }
                else
                {
                    btnSignIn.LabelText = "Sign In";
                    txtEmailAddress.Text = emailDefault;
                }
            }
        }

        /// <summary>
        /// Placeholder text, equal to the designer's initial Text; btnSignIn_Click compares it
        /// case-insensitively to tell the placeholder from real input.
        /// </summary>
        string emailDefault = "Enter email address";

        public AccountRegistrationCtrl2()
        {
            InitializeComponent();
            
            // With shortcuts and the context menu off, text cannot be pasted in, so input arrives
            // only through KeyPress, which is what clears the placeholder and sets the entered
            // flag.
            txtEmailAddress.ShortcutsEnabled = false;
            
            // Must follow InitializeComponent, since it writes txtEmailAddress and the IsReadOnly
            // setter touches btnSignIn.
            InitializeCredentials();
        }

        private void mWhatIsThisLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Landing.DoRedirectLanding(Landing.PageType.Loginhelp);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Enter is taken over for the whole control: with Learn More focused it opens help,
            // otherwise it acts as Sign In wherever focus is, including the checkbox and link;
            // returning true keeps the key from the focused control.
            if (msg.Msg == 0x100 && keyData == Keys.Enter)
            {
                if (btnLearnMore.Focused)
                {
                    this.btnLearnMore_Click(btnLearnMore, EventArgs.Empty);
                    return true;
                }
                else
                {
                    this.btnSignIn_Click(btnSignIn, EventArgs.Empty);
                    return true;
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Returns the box to placeholder state so the next printable key clears it; the text
        /// itself is not changed here.
        /// </summary>
        public void ResetLoginTextBoxesStatuses()
        {
            textEmailAddressEntered = false;
            txtEmailAddress.ForeColor = Color.Gray;
        }

        /// <summary>
        /// False while the box holds the placeholder; set by the first printable key in KeyPress
        /// and cleared by Leave and ResetLoginTextBoxesStatuses.
        /// </summary>
        bool textEmailAddressEntered = false;

        private void txtEmailAddress_Enter(object sender, EventArgs e)
        {
        }
        private void txtEmailAddress_Leave(object sender, EventArgs e)
        {
            // Typing "a" then deleting it leaves text "" with the flag true, so the placeholder is
            // restored here and the flag reset; the border colour is not touched.
            if (!textEmailAddressEntered || txtEmailAddress.Text == string.Empty)
            {
                txtEmailAddress.Text = emailDefault;
                txtEmailAddress.ForeColor = Color.Gray;
                textEmailAddressEntered = false;
            }
        }
        private void txtEmailAddress_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete or Backspace over the placeholder wipes it in one stroke rather than a
            // character at a time; the flag stays false, so leaving the box restores the
            // placeholder.
            if (e.KeyData == Keys.Delete || e.KeyData == Keys.Back)
            {
                if (!textEmailAddressEntered)
                {
                    txtEmailAddress.Text = string.Empty;
                }
            }
        }

        private void AccountRegistrationCtrl2_Load(object sender, EventArgs e)
        {

        }

        private bool IsValidEmail(string email)
        {
            string emailRegex = @"\A[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\z";
            return Regex.IsMatch(email, emailRegex, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Runs after every key release, so the colour always matches the current text; the
        /// placeholder has no "@" and shows red. Text set without a key release keeps its earlier
        /// colour.
        /// </summary>
        private void txtEmailAddress_KeyUp(object sender, KeyEventArgs e)
        {
            if (IsValidEmail(txtEmailAddress.Text))
            {
                shapeEmailBorder.BorderColor = Color.Green;
            }
            else
            {
                if (txtEmailAddress.Text.Contains("@"))
                {
                    shapeEmailBorder.BorderColor = Color.OrangeRed;
                }
                else
                {
                    shapeEmailBorder.BorderColor = Color.Red;
                }
            }
        }

        private void txtEmailAddress_KeyPress(object sender, KeyPressEventArgs e)
        {
            // KeyPress fires before the character is inserted, so clearing here makes the first
            // typed character replace the placeholder. Control characters such as Backspace are
            // left to KeyDown.
            if (!Char.IsControl(e.KeyChar))
            {
                if (!textEmailAddressEntered)
                {
                    txtEmailAddress.Text = string.Empty;
                    textEmailAddressEntered = true;
                }

                txtEmailAddress.ForeColor = Color.Black;
            }
        }

        private void mVideoLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Failures opening the video page are only logged; the user sees nothing.
            try
            {
                Landing.DoRedirectLanding(Landing.PageType.Video);
            }
            catch (Exception ex)
            {
                DBG.ERROR(ex.Message+ex.StackTrace);
            }
        }

        /// <summary>
        /// A non-empty stored email is shown and locks the control read-only. If reading
        /// ConfigManager throws, the error is logged and the control stays editable with the
        /// placeholder.
        /// </summary>
        private void InitializeCredentials()
        {
            try
            {
                bool existingCredentials = false;

                //Contains the users email address
                if (!String.IsNullOrEmpty(ConfigManager.Instance.PrimaryEmail))
                {
                    txtEmailAddress.Text = ConfigManager.Instance.PrimaryEmail;

                    existingCredentials = true;
                }
               
                if (existingCredentials)
                {
                    IsReadOnly = true;
                }
            }
            catch (Exception ex)
            {
                DBG.ERROR("InitializeCredentials: " + ex.Message);
            }
        }

        /// <summary>
        /// Starts the host's splash at 0 of 100 with no message.
        /// </summary>
        private void ShowSplash()
        {
            if (RaiseActionRef != null)
            {
                SplashData splashData = new SplashData();
                splashData.CurrentProgress = 0;
                splashData.Total = 100;
                splashData.Message = string.Empty;
                splashData.ShowSplash = true;
                RaiseActionRef(this, ActionTypes.UpdateSplashScreen, splashData);
            }
        }

        /// <summary>
        /// Forwards the caller's message and progress with the splash kept visible; ("Log in
        /// Successful", 15, 100) shows 15 of 100.
        /// </summary>
        private void SendSplashMessage(string msg, int currentProgress, int total)
        {
            if (RaiseActionRef != null)
            {
                SplashData splashData = new SplashData();
                splashData.CurrentProgress = currentProgress;
                splashData.Total = 100;
                splashData.Message = msg;
                splashData.ShowSplash = true;
                RaiseActionRef(this, ActionTypes.UpdateSplashScreen, splashData);
            }
        }

        /// <summary>
        /// Sends 100 of 100 with ShowSplash false so the host can close the splash.
        /// </summary>
        private void HideSplash()
        {
            if (RaiseActionRef != null)
            {
                SplashData splashData = new SplashData();
                splashData.CurrentProgress = 100;
                splashData.Total = 100;
                splashData.Message = string.Empty;
                splashData.ShowSplash = false;
                RaiseActionRef(this, ActionTypes.UpdateSplashScreen, splashData);
            }
        }

        private void btnSignIn_Click(object sender, EventArgs e)
        {
            // The trimmed text is written back, so the stored email and the dialog both get the
            // value without surrounding spaces.
            txtEmailAddress.Text = txtEmailAddress.Text.Trim();

            if (!this.IsReadOnly)
            {
                if (!String.IsNullOrEmpty(txtEmailAddress.Text) && txtEmailAddress.Text.ToLower() != emailDefault.ToLower())
                {
                    // Green is set only by KeyUp on a regex match, so this colour check stands in
                    // for validation.
                    if (shapeEmailBorder.BorderColor == Color.Green)
                    {
                            string requestToken = string.Empty;
                            string requestTokenSecret = string.Empty;
                            string oauthUrl = string.Empty;
                            string userEmail = string.Empty;
                            string accessToken = string.Empty;
                            string accessTokenSecret = string.Empty;

                        userEmail = txtEmailAddress.Text;
                            userEmail = userEmail.Substring(userEmail.IndexOf('@') + 1);
                            if (!string.IsNullOrEmpty(userEmail))
                            {
                                userEmail = userEmail.ToLower();
                                if (userEmail == "gmail.com")
                                {
                                    userEmail = string.Empty;
                                }
                            }
                            // Any false return, or a dialog closed without OK, ends the click
                            // silently: nothing is stored and no event is raised.
                            if (GoogleDocsServiceManager.Instance.GenerateOAuthRequestToken(out requestToken, out requestTokenSecret))
                            {
                                if (GoogleDocsServiceManager.Instance.AuthorizeOAuthRequestToken(userEmail, requestToken, requestTokenSecret, out oauthUrl))
                                {

                                    OAuthAuthrorizeForm authorizeDialog = new OAuthAuthrorizeForm(txtEmailAddress.Text, oauthUrl);
                                    if (DialogResult.OK == authorizeDialog.ShowDialog())
                                    {
                                        string tokenVerifier = authorizeDialog.OAuthTokenVerifier;
                                        if (GoogleDocsServiceManager.Instance.GenerateOAuthAccessToken(userEmail, requestToken, requestTokenSecret, tokenVerifier, out accessToken, out accessTokenSecret))
                                        {
                                            ConfigManager.Instance.PrimaryEmail = txtEmailAddress.Text;
                                            // Remember is stored as "1" or "0" from the checkbox.
                                            ConfigManager.Instance.Remember = chkRemember.Checked ? "1" : "0";
                                            ConfigManager.Instance.AccessToken = accessToken;
                                            ConfigManager.Instance.AccessTokenSecret = accessTokenSecret;
                                            // Tokens and settings are stored before the host is
                                            // told to continue; the account's metadata is loaded
                                            // for this user, as after a password sign-in.
                                            GoogleDocsServiceManager.Instance.SetUserCredentials(txtEmailAddress.Text, string.Empty);
                                            GoogleDocsServiceManager.Instance.OAuth3LeggedLogin(string.Empty, string.Empty);
                                            // The host gets the success message at 15 of 100, then
                                            // PerformLoginProcess with "Done".
                                            SendSplashMessage("Log in Successful", 15, 100);

                                            if (RaiseActionRef != null)
                                                RaiseActionRef(this, ActionTypes.PerformLoginProcess, "Done");
                                        }
                                    }
                                }
                            }
                    }
                    else
                    {
                        // Reached when the text is non-empty but the border is not green, for
                        // example orange-red for "a@b".
                        DrariFen.Client.UI.CustomForms.MessageBoxEx.ShowDialog(this, "Login Invalid", "The email address (login name) is not valid.", "Please enter a valid email address and try again.",
                            MessageBoxDefaultButton.Button1, MessageBoxButtons.OK, MessageBoxIcon.Exclamation,
                            new System.Drawing.Size(450, 200));
                    }
                }
                else
                {
                    DrariFen.Client.UI.CustomForms.MessageBoxEx.ShowDialog(this, "Login Empty", "The email address (login name) is empty.", "Please enter a valid email address and try again.",
                        MessageBoxDefaultButton.Button1, MessageBoxButtons.OK, MessageBoxIcon.Exclamation,
                        new System.Drawing.Size(450, 200));
                }
            }
            else
            {
                // In read-only mode the button reads Close; the host moves on with the stored
                // credentials and no new tokens.
                if (RaiseActionRef != null)
                    RaiseActionRef(this, ActionTypes.SkipLoginProcess, "Done");
            }
        }

        private void btnLearnMore_Click(object sender, EventArgs e)
        {
            try
            {
                // The Learn More page opens, and a failure is logged in full without showing an
                // error.
                Landing.DoRedirectLanding(Landing.PageType.Loginhelp);
            }
            catch (Exception ex)
            {
                DBG.ERROR(ex.ToString());
            }
        }
    }
}
