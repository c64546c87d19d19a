using System;
using System.Drawing;
using System.Windows.Forms;
using DrariFen.Utility;

namespace DrariFen.Client.UI.CustomForms
{
    /// <summary>
    /// The middle step of the OAuth sign-in: the account's authorization page opens in the
    /// browser, where the user grants access and is given a verification code, which is typed
    /// here (OAuthTokenVerifier). OK continues the sign-in with it.
    /// </summary>
    public class OAuthAuthrorizeForm : InfoDialog
    {
        private TextBox txtVerifier;
        private LinkLabel linkOpenPage;
        private string mAuthorizeUrl;

        public OAuthAuthrorizeForm(string email, string authorizeUrl)
        {
            mAuthorizeUrl = authorizeUrl;

            this.linkOpenPage = new LinkLabel();
            this.linkOpenPage.Text = "Open the authorization page again";
            this.linkOpenPage.AutoSize = true;
            this.linkOpenPage.Location = new Point(100, 104);
            this.linkOpenPage.LinkClicked += new LinkLabelLinkClickedEventHandler(linkOpenPage_LinkClicked);

            this.txtVerifier = new TextBox();
            this.txtVerifier.Location = new Point(100, 128);
            this.txtVerifier.Size = new Size(330, 20);
            this.txtVerifier.Name = "txtVerifier";

            this.Controls.Add(this.linkOpenPage);
            this.Controls.Add(this.txtVerifier);
            this.Text = "Authorize";
            this.lblTitle.Text = "Authorize " + email;
            this.lblMessage.Size = new Size(330, 50);
            this.lblMessage.Text = "Grant access on the page opened in your browser, then type the verification code it gives you below.";
            this.pictureIcon.Image = Resource.info64x64;
            AddButton("Cancel", DialogResult.Cancel);
            AddButton("OK", DialogResult.OK);
            this.Shown += new EventHandler(OAuthAuthrorizeForm_Shown);
        }

        public string OAuthTokenVerifier
        {
            get { return txtVerifier.Text.Trim(); }
        }

        private void OAuthAuthrorizeForm_Shown(object sender, EventArgs e)
        {
            Landing.DoRedirectLanding(mAuthorizeUrl);
        }

        private void linkOpenPage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Landing.DoRedirectLanding(mAuthorizeUrl);
        }
    }
}
