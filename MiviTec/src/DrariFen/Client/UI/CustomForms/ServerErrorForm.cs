/*
 * Keeps one reusable error dialog built in code. SetErrorMessage fills the labels, icon and
 * buttons and marks an error pending; the caller then shows the form. A close by the user is
 * cancelled and turned into a hide that clears the pending mark, so the same instance and its
 * event subscribers serve the next error. More Info raises DoOpenLink with the stored page type
 * and leaves the form open; Log Out hides the form first and then raises DoLogout.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DrariFen.Utility;

namespace DrariFen.Client.UI.CustomForms
{
    /// <summary>
    /// Shows the last error the document store reported. One form is kept and reused: closing it
    /// only hides it, and an error set while it is hidden stays pending (HasPendingErrros) until it
    /// was shown. It offers the page that explains the error (DoOpenLink) and, where the error
    /// calls for it, signing out (DoLogout).
    /// </summary>
    public class ServerErrorForm : Form
    {
        /// <summary>
        /// Chooses only the icon: Error the error icon, Quota the warning icon, Notice the
        /// information icon.
        /// </summary>
        public enum AlertType
        {
            Error,
            Notice,
            Quota
        }

        public event DoLogoutDelegate DoLogout;
        public event DoOpenLinkDelegate DoOpenLink;

        /// <summary>
        /// Set by every SetErrorMessage call and cleared only when the user closes the form.
        /// </summary>
        private bool mHasPendingErrors;
        /// <summary>
        /// None until the first error; each SetErrorMessage call replaces it, and it also decides
        /// whether More Info is visible.
        /// </summary>
        private Landing.PageType mLandingPageType = Landing.PageType.None;
        private PictureBox mIcon;
        private Label mTitle;
        private Label mDescription;
        private TextBox mMessage;
        private Button mCloseButton;
        private Button mLinkButton;
        private Button mLogoutButton;

        public ServerErrorForm()
        {
            mIcon = new PictureBox();
            mIcon.Location = new Point(16, 16);
            mIcon.Size = new Size(32, 32);

            mTitle = new Label();
            mTitle.Font = new Font("Arial", 15F, FontStyle.Bold, GraphicsUnit.Pixel);
            mTitle.Location = new Point(60, 16);
            mTitle.Size = new Size(370, 22);

            mDescription = new Label();
            mDescription.Location = new Point(60, 42);
            mDescription.Size = new Size(370, 60);

            mMessage = new TextBox();
            mMessage.Multiline = true;
            mMessage.ReadOnly = true;
            mMessage.ScrollBars = ScrollBars.Vertical;
            mMessage.Location = new Point(60, 106);
            mMessage.Size = new Size(370, 70);

            mCloseButton = new Button();
            mCloseButton.Text = "Close";
            mCloseButton.Location = new Point(330, 188);
            mCloseButton.Size = new Size(100, 26);
            // Form.Close raises FormClosing with UserClosing, so this button hides the form
            // instead of disposing it.
            mCloseButton.Click += delegate { this.Close(); };

            mLinkButton = new Button();
            mLinkButton.Text = "More Info";
            mLinkButton.Location = new Point(224, 188);
            mLinkButton.Size = new Size(100, 26);
            // The handler gets the page type of the most recent SetErrorMessage call.
            mLinkButton.Click += delegate
            {
                if (DoOpenLink != null)
                    DoOpenLink(mLandingPageType);
            };

            mLogoutButton = new Button();
            mLogoutButton.Text = "Log Out";
            mLogoutButton.Location = new Point(118, 188);
            mLogoutButton.Size = new Size(100, 26);
            // Closing first hides the form and clears the pending mark before the logout handler
            // runs.
            mLogoutButton.Click += delegate
            {
                this.Close();
                if (DoLogout != null)
                    DoLogout();
            };

            this.Controls.AddRange(new Control[] { mIcon, mTitle, mDescription, mMessage, mCloseButton, mLinkButton, mLogoutButton });
            // Escape acts as Close and so also only hides the form.
            this.CancelButton = mCloseButton;
            this.ClientSize = new Size(446, 226);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// True while an error is set that the user has not closed yet.
        /// </summary>
        public bool HasPendingErrros
        {
            get { return mHasPendingErrors; }
        }

        public void SetErrorMessage(string caption, string title, string errorDescription, string errorMessage,
            Landing.PageType landingPageType, bool shouldLogout, AlertType alertType, int errorNumber)
        {
            this.Text = caption;
            mTitle.Text = title;
            mDescription.Text = errorDescription;
            // With errorNumber 0 the message stands alone; with 42 and "Quota exceeded" the box
            // reads "Error 42: Quota exceeded".
            mMessage.Text = errorNumber != 0 ? string.Format("Error {0}: {1}", errorNumber, errorMessage) : errorMessage;
            // Visibility follows errorMessage alone, so a number given with an empty message is
            // not shown.
            mMessage.Visible = !string.IsNullOrEmpty(errorMessage);
            mIcon.Image = (alertType == AlertType.Error ? SystemIcons.Error : alertType == AlertType.Quota ? SystemIcons.Warning : SystemIcons.Information).ToBitmap();
            mLandingPageType = landingPageType;
            mLinkButton.Visible = landingPageType != Landing.PageType.None;
            mLogoutButton.Visible = shouldLogout;
            // Set even when the form is already on screen; a later call overwrites the earlier
            // error rather than queueing it.
            mHasPendingErrors = true;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Kept for the next error; only the program's end disposes of it.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                // Only a user close is cancelled; closes for other reasons, such as Windows
                // shutting down or the application exiting, go on and dispose of the form.
                e.Cancel = true;
                mHasPendingErrors = false;
                this.Hide();
            }
            // The base call still raises FormClosing to subscribers, who see Cancel already set
            // for a user close.
            base.OnFormClosing(e);
        }
    }
}
