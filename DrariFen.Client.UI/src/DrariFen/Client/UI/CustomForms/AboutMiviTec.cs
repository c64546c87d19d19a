using System.Drawing;
using System.Windows.Forms;
using DrariFen.Utility;

namespace DrariFen.Client.UI.CustomForms
{
    /// <summary>
    /// The About box: product name, version and company. One instance serves every opening, so a
    /// second request while it is shown only brings it forward (ShowDialog only hides it on close).
    /// </summary>
    public class AboutMiviTec : InfoDialog
    {
        private static AboutMiviTec sInstance;

        public static AboutMiviTec getInstance()
        {
            if (sInstance == null || sInstance.IsDisposed)
                sInstance = new AboutMiviTec();
            return sInstance;
        }

        private AboutMiviTec()
        {
            string product = ConfigManager.Instance.ProductName;
            if (string.IsNullOrEmpty(product))
                product = "MiviTec";
            string version = VersionInfo.GetBuildVersion();

            this.Text = "About " + product;
            this.lblTitle.Text = product;
            this.lblMessage.Text = "Version " + (string.IsNullOrEmpty(version) ? "unknown" : version) +
                "\r\n\r\n" + ConfigManager.Instance.CompanyName;
            this.pictureIcon.Image = Resource.Logo;
            this.pictureIcon.Size = new Size(64, 64);
            AddButton("OK", DialogResult.OK);
        }
    }
}
