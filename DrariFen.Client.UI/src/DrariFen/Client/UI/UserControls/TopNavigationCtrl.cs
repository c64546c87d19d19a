using System;
using System.Drawing;
using System.Windows.Forms;
using DrariFen.Utility;

namespace DrariFen.Client.UI.UserControls
{
    /// <summary>
    /// The band at the top of the dashboard: the product logo at the left and, at the right, the
    /// licence state (a trial or an expiring licence shows its message as a link to its page), left
    /// of the dashboard's search box and its buttons, which lie over the band's last 260 pixels.
    /// </summary>
    public class TopNavigationCtrl : UserControl
    {
        public enum StatusImage
        {
            Production,
            ProductionWithExpiration,
            BootedLicensed,
            BootedTrial
        }

        private PictureBox mLogo;
        private LinkLabel mStatusLink;
        private ToolTip mToolTip;
        private StatusImage mStatus = StatusImage.Production;
        private string mUrl = string.Empty;

        public TopNavigationCtrl()
        {
            mLogo = new PictureBox();
            mLogo.Image = Resource.Logo;
            mLogo.SizeMode = PictureBoxSizeMode.AutoSize;
            mLogo.BackColor = Color.Transparent;
            mLogo.Location = new Point(10, 6);

            Size = new Size(1000, 52);
            mStatusLink = new LinkLabel();
            mStatusLink.AutoSize = false;
            mStatusLink.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            mStatusLink.BackColor = Color.Transparent;
            mStatusLink.LinkColor = Color.SteelBlue;
            mStatusLink.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            mStatusLink.Bounds = new Rectangle(Width - 268 - 320, (Height - mStatusLink.PreferredHeight) / 2, 320, mStatusLink.PreferredHeight);
            mStatusLink.LinkClicked += new LinkLabelLinkClickedEventHandler(mStatusLink_LinkClicked);

            mToolTip = new ToolTip();
            Controls.Add(mStatusLink);
            Controls.Add(mLogo);
            Name = "TopNavigationCtrl";
        }

        public StatusImage Status
        {
            get { return mStatus; }
        }

        public string StatusText
        {
            get { return mStatusLink.Text; }
        }

        /// <summary>
        /// Shows the licence state. A trial or an expiring licence shows the message, a link when
        /// url is given; a full licence or the plain product shows none.
        /// </summary>
        public void SetStatusImage(StatusImage image, string message, string url)
        {
            mStatus = image;
            mUrl = url ?? string.Empty;
            bool showMessage = (image == StatusImage.BootedTrial || image == StatusImage.ProductionWithExpiration);
            mStatusLink.Text = showMessage ? (message ?? string.Empty) : string.Empty;
            mStatusLink.LinkArea = new LinkArea(0, mUrl.Length > 0 ? mStatusLink.Text.Length : 0);
            mToolTip.SetToolTip(mStatusLink, message ?? string.Empty);
        }

        private void mStatusLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (mUrl.Length > 0)
                Landing.DoRedirectLanding(mUrl);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                mToolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}
