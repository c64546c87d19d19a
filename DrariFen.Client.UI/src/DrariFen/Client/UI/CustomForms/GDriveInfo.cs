using System.Windows.Forms;

namespace DrariFen.Client.UI.CustomForms
{
    /// <summary>
    /// Explains, before GDrive is switched on, what it adds to Windows Explorer and that
    /// Windows will ask for an administrator's permission. OK goes ahead, Cancel stops.
    /// </summary>
    public class GDriveInfo : InfoDialog
    {
        public GDriveInfo()
        {
            this.Text = "GDrive";
            this.lblTitle.Text = "Enable GDrive in Windows Explorer";
            this.lblMessage.Text = "GDrive shows your Google Docs folder under Computer in Windows Explorer.\r\n\r\nWindows will ask for an administrator's permission to make the change.";
            this.pictureIcon.Image = Resource.gdrive;
            AddButton("Cancel", DialogResult.Cancel);
            AddButton("OK", DialogResult.OK);
        }
    }
}
