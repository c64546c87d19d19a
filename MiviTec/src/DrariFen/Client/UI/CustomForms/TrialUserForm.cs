using System;
using System.Windows.Forms;
using DrariFen.Utility;

namespace DrariFen.Client.UI.CustomForms
{
    /// <summary>
    /// Shown when the trial period is over or the user's licence was revoked: the licence
    /// server's message, with Buy Now (the purchase page), Enter Code (the registration dialog)
    /// and Log Out. The user stays signed in only if the licence is valid again when the dialog
    /// closes.
    /// </summary>
    public class TrialUserForm : InfoDialog
    {
        public TrialUserForm()
        {
            ConnectLicenseManager license = ConnectLicenseManager.Instance;
            this.Text = ConfigManager.Instance.ProductName;
            this.lblTitle.Text = license.StatusCode == ConnectLicenseManager.Status.revokedUser ? "Your licence was revoked" : "Your trial period is over";
            this.lblMessage.Text = !string.IsNullOrEmpty(license.MessageDialog) ? license.MessageDialog
                : "To go on keeping your files in sync, please buy a licence and enter its activation code.";
            this.pictureIcon.Image = System.Drawing.SystemIcons.Warning.ToBitmap();

            AddButton("Log Out", DialogResult.Abort);
            Button code = AddButton("Enter Code", DialogResult.None);
            code.Click += delegate
            {
                using (RegistrationForm form = new RegistrationForm())
                {
                    form.ShowDialog(this);
                }
                if (!shouldLogout())
                {
                    this.DialogResult = DialogResult.OK;
                }
            };
            Button buy = AddButton("Buy Now", DialogResult.None);
            buy.Click += delegate
            {
                string url = ConnectLicenseManager.Instance.BuyNowURL;
                if (string.IsNullOrEmpty(url))
                    Landing.DoRedirectLanding(Landing.PageType.UPGRADE);
                else
                    InternetBrowser.LaunchBrowser(url);
            };
            this.AcceptButton = buy;
        }

        /// <summary>
        /// True unless the licence is valid (licensed or in trial) again.
        /// </summary>
        public bool shouldLogout()
        {
            ConnectLicenseManager.Status status = ConnectLicenseManager.Instance.StatusCode;
            return status != ConnectLicenseManager.Status.Licensed && status != ConnectLicenseManager.Status.Trial;
        }
    }
}
