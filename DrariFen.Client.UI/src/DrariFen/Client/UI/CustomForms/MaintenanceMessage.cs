using System.Windows.Forms;

namespace DrariFen.Client.UI.CustomForms
{
    /// <summary>
    /// Shown when signing in fails for a reason other than the account's: the service cannot be
    /// reached or is down for maintenance.
    /// </summary>
    public class MaintenanceMessage : InfoDialog
    {
        public MaintenanceMessage()
        {
            this.Text = "MiviTec";
            this.lblTitle.Text = "Unable to sign in";
            this.lblMessage.Text = "The service cannot be reached right now. It may be down for maintenance, or this computer may be offline.\r\n\r\nPlease try again in a few minutes.";
            this.pictureIcon.Image = Resource.alert_64x64;
            AddButton("OK", DialogResult.OK);
        }
    }
}
