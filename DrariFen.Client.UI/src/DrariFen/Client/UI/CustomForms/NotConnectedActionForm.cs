using System.Windows.Forms;

namespace DrariFen.Client.UI.CustomForms
{
    /// <summary>
    /// Says that the action needs the connection to the online store, which is down.
    /// </summary>
    public class NotConnectedActionForm : InfoDialog
    {
        public NotConnectedActionForm()
        {
            this.Text = "Not Connected";
            this.lblTitle.Text = "Currently disconnected";
            this.lblMessage.Text = "This action needs a connection to Google Docs.\r\n\r\nPlease try again when you are back online.";
            this.pictureIcon.Image = Resource.alert_64x64;
            AddButton("OK", DialogResult.OK);
        }
    }
}
